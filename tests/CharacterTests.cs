/*
 * Checks characters both in a started game and on their own: the player's layered body animating
 * from input and sending positions, the look, name and place taken from the server, another
 * character walking to server positions, the action bar, and the helpers for view directions and
 * grid positions. A second plain UdpClient plays another character against the test server and
 * reads raw datagrams. It keeps them by the int32 type id at their start and parses channel state
 * entries of 16 bytes. Tests without a started game build a character by reflection over
 * CharacterBody's GameObject fields and step frames with Host.Frame, sleeping between frames where
 * timing matters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Character;
using MessageProtocolInterface;
using Server.MessageProtocol;
using UnityEngine;
using Xunit;
using GameManager = Game.GameManager;

namespace Tests
{
    public class CharacterTests : GameTest
    {
        [Fact]
        public void WalkingAnimatesEveryLayerInItsSkinAndSendsThePositionsToTheOthers()
        {
            StartGame();
            using UdpClient other = Other();
            CharacterBody player = GameObject.Find("Player").GetComponent<CharacterBody>();

            // Moving right for 12 frames must put every shown layer on frame 8 of its skin's
            // sheet, with skins 1, 1, 2, 3 and 1.
            Input.SetAxis("Horizontal", 1f);
            Example.Game.Frames(12);
            AssertLayers(player, 8, 1, 1, 2, 3, 1);
            // Released, the player stands at x 7.28 facing right: 12 frames at 0.02 each from the
            // start at 7.04. Three idle frames switch the layers to frame 6.
            Input.SetAxis("Horizontal", 0f);
            Assert.Contains("player (7.28, -7.68) facing Right", Example.Game.Command("wait 3"));
            AssertLayers(player, 6, 1, 1, 2, 3, 1);

            // The sleep lets the datagrams arrive; the other client must have seen an x from
            // mid-walk and, last, the stop at 7.28.
            Thread.Sleep(50);
            List<float> sent = Xs(other, 1);
            Assert.Contains(sent, x => x > 7.05f && x < 7.27f);
            Assert.Equal(7.28f, sent.Last(), 3);
        }

        [Fact]
        public void TheOwnCharacterTakesItsLookNameAndPlaceFromTheServer()
        {
            StartGame();
            GameObject player = GameObject.Find("Player");

            // Checks the position, the name label 0.48 above the body, frame 0 of each skin, and
            // the hidden head and legs layers.
            Assert.Equal(new Vector3(7.04f, -7.68f, 0), player.transform.position);
            Assert.Single(ScreenLines("Name (7.04, -7.20) text=\"Ada\""));
            AssertLayers(player.GetComponent<CharacterBody>(), 0, 1, 1, 2, 3, 1);
            Assert.False(player.GetComponent<CharacterBody>().Head.GetComponent<Renderer>().enabled);
            Assert.False(player.GetComponent<CharacterBody>().Legs.GetComponent<Renderer>().enabled);
        }

        [Fact]
        public void AnotherCharacterShowsWalksToWhereTheServerSaysAndStops()
        {
            StartGame();
            using UdpClient other = Other();
            // Bo's head sprite is frame 0 of sheet 1, and its feet layer is hidden.
            CharacterBody bo = GameObject.Find("Character").GetComponent<CharacterBody>();
            Assert.Single(ScreenLines("Name (17.00, -7.20) text=\"Bo\""));
            Assert.Same(Sheet(1)[0], bo.Head.GetComponent<SpriteRenderer>().sprite);
            Assert.False(bo.Feet.GetComponent<Renderer>().enabled);

            // Three positions 0.1 apart going left, three frames each, keep it walking; after 30
            // more frames it must rest exactly at the last one, still facing left.
            foreach (float x in new[] { 16.9f, 16.8f, 16.7f })
            {
                Send(other, new CharacterPosition { X = x, Y = -7.68f, ViewDirection = (int)ViewDirection.Left });
                Example.Game.Frames(3);
            }
            Movement body = bo.Body.GetComponent<Movement>();
            Assert.True(body.GetComponent<Animator>().GetBool("IsWalking"));
            Assert.Equal(ViewDirection.Left, body.CurrentViewDirection);
            Assert.InRange(body.transform.position.x, 16.69f, 16.99f);

            Example.Game.Frames(30);
            Assert.False(body.GetComponent<Animator>().GetBool("IsWalking"));
            Assert.Equal(ViewDirection.Left, body.CurrentViewDirection);
            Assert.Equal(16.7f, body.transform.position.x, 2);
        }

        [Fact]
        public void TheActionBarSelectsTheNamedSlotAndPicksItemsWithTheirQuantities()
        {
            // A temporary copy of world.json, with the selected slot changed from 1 to 3, feeds a
            // new server; the file is deleted before Start, so the server must have read it while
            // being built.
            string world = Path.GetTempFileName();
            File.WriteAllText(world, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "world.json")).Replace("\"SelectedSlot\": 1", "\"SelectedSlot\": 3"));
            this.Server = new GameServer.Server(world);
            File.Delete(world);
            this.Server.Start(0);
            Example.Game.Start("127.0.0.1", this.Server.Port, 1, 1);

            // Slot 3 holds one watering can and slot 2 ten seeds; replacing the item list changes
            // the shown quantity to 7, slot 9 shows nothing, and with an empty list the selected
            // item still reports quantity 1.
            Assert.Contains("item watering_can x1", Example.Game.Status());
            Assert.Contains("item carrot_seeds x10", Example.Game.Command("slot 2"));
            GameManager.CurrentItemDatabase.SetItems(new List<Inventory.Item> { new Inventory.Item { Id = 2, Quantity = 7 } });
            Assert.Contains("item carrot_seeds x7", Example.Game.Status());
            Assert.Contains("item nothing", Example.Game.Command("slot 9"));
            GameManager.CurrentItemDatabase.SetItems(new List<Inventory.Item>());
            Assert.Equal(1, GameManager.CharacterActionManagement.SelectedItem.Quantity);
        }

        /// <summary>
        /// Vertical wins on diagonals and a half axis gives Unknown; only the rows that aren't
        /// diagonal map back, Unknown to (0, 0).
        /// </summary>
        [Theory]
        [InlineData(0f, 1f, ViewDirection.Up, true)]
        [InlineData(0f, -1f, ViewDirection.Down, true)]
        [InlineData(-1f, 0f, ViewDirection.Left, true)]
        [InlineData(1f, 0f, ViewDirection.Right, true)]
        [InlineData(0f, 0f, ViewDirection.Unknown, true)]
        [InlineData(-1f, 1f, ViewDirection.Up, false)]
        [InlineData(1f, 1f, ViewDirection.Up, false)]
        [InlineData(1f, -1f, ViewDirection.Down, false)]
        [InlineData(-1f, -1f, ViewDirection.Down, false)]
        [InlineData(0.5f, 0f, ViewDirection.Unknown, false)]
        public void ViewDirectionFromAxesAndBack(float horizontal, float vertical, ViewDirection direction, bool back)
        {
            Assert.Equal(direction, ViewDirectionHelper.GetViewDirection(horizontal, vertical));
            if (back)
            {
                Assert.Equal(new Vector2(horizontal, vertical), ViewDirectionHelper.GetAxisRaw(direction));
            }
        }

        /// <summary>
        /// The same point gives (23, 25) from the Movement and (22, 24) from its transform; Up
        /// lowers grid y and Down raises it, so grid y grows downward, and Unknown leaves the
        /// position unchanged.
        /// </summary>
        [Theory]
        [InlineData(7.25f, -7.7f, ViewDirection.Up, 23, 25, 22, 24, 23, 24)]
        [InlineData(7.25f, -7.7f, ViewDirection.Down, 23, 25, 22, 24, 23, 26)]
        [InlineData(7.25f, -7.7f, ViewDirection.Left, 23, 25, 22, 24, 22, 25)]
        [InlineData(7.25f, -7.7f, ViewDirection.Right, 23, 25, 22, 24, 24, 25)]
        [InlineData(-0.5f, 0.1f, ViewDirection.Unknown, 1, 0, -1, 0, 1, 0)]
        public void GridPositions(float x, float y, ViewDirection direction, int mx, int my, int tx, int ty, int nx, int ny)
        {
            Movement movement = new GameObject("Body").AddComponent<Movement>();
            movement.transform.position = new Vector3(x, y, 0);

            Assert.Equal(new Vector2Int(mx, my), MovementHelper.GetIntPosition(movement));
            Assert.Equal(new Vector2Int(tx, ty), MovementHelper.GetIntPosition(movement.transform));
            Assert.Equal(new Vector2Int(nx, ny), MovementHelper.MoveIntPositionToViewDirection(new Vector2Int(mx, my), direction));
        }

        /// <summary>
        /// Each frame moves 0.02, so with threshold 0.05 a send first comes after three frames
        /// (0.06), giving 3 sends in 10 frames; with 30 ms between frames and TimeToSend 25 every
        /// frame sends; with both out of reach nothing is sent; while loading the body stays at 0
        /// and nothing is sent.
        /// </summary>
        [Theory]
        [InlineData(0.05f, 1e6, 0, false, 3)]
        [InlineData(100f, 25, 30, false, 10)]
        [InlineData(100f, 1e6, 0, false, 0)]
        [InlineData(0.05f, 0, 30, true, 0)]
        public void MovementNetworkSendsPastThresholdOrTimeThenOneStopAndNothingWhileLoading(float threshold, double time, int sleep, bool loading, int walkingSends)
        {
            using UdpClient server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            // With no game started, the static network, input and loader state is set by hand.
            NetworkManagement.NetworkManagement.Connect("127.0.0.1", ((IPEndPoint)server.Client.LocalEndPoint).Port);
            NetworkManagement.NetworkManagement.IsCharacterSelected = true;
            GameManager.InputController = new Game.InputController();
            Loader.Controller.SetLoading(loading);
            CharacterBody body = NewBody();
            MovementNetwork network = body.gameObject.AddComponent<MovementNetwork>();
            network.Threshold = threshold;
            network.TimeToSend = time;

            // Ten frames walking right; the short sleep lets the loopback datagrams arrive before
            // they are counted.
            Input.SetAxis("Horizontal", 1f);
            Run(10, sleep);
            Thread.Sleep(50);
            Assert.Equal(walkingSends, Positions(server).Count);
            // Three idle frames follow, then at most one stop message, sent only if something was
            // sent while walking, carrying x 0.2 and facing right.
            Input.SetAxis("Horizontal", 0f);
            Run(3, sleep);
            Loader.Controller.SetLoading(false);
            Thread.Sleep(50);
            List<CharacterPosition> stop = Positions(server);

            Assert.Equal(loading ? 0f : 0.2f, body.transform.position.x, 3);
            Assert.Equal(walkingSends > 0 ? 1 : 0, stop.Count);
            if (walkingSends > 0)
            {
                Assert.Equal(0.2f, stop[0].X, 3);
                Assert.Equal((int)ViewDirection.Right, stop[0].ViewDirection);
            }
        }

        [Fact]
        public void ServerPositionsWalkTheLayersUntilAPositionRepeats()
        {
            CharacterBody body = NewBody();
            Movement head = body.Head.GetComponent<Movement>();

            // A first server position equal to the start only sets the facing: the head's vertical
            // axis points down.
            body.UpdateServerPosition(0f, 0f, ViewDirection.Down);
            Assert.Equal(-1f, head.AxisRawVertical);
            // A new target walks left; the head's server y sits 0.16 above the sent -2.
            body.UpdateServerPosition(1f, -2f, ViewDirection.Left);
            Assert.Equal(-1.84f, head.ServerPosition.y, 3);
            Assert.Equal(new Vector2(-1f, 0f), new Vector2(head.AxisRawHorizontal, head.AxisRawVertical));
            // Repeating the same position stops the horizontal axis.
            body.UpdateServerPosition(1f, -2f, ViewDirection.Left);
            Assert.Equal(0f, head.AxisRawHorizontal);
            // Moving on to x 1.5 turns the horizontal axis right.
            body.UpdateServerPosition(1.5f, -2f, ViewDirection.Right);
            Assert.Equal(1f, head.AxisRawHorizontal);
        }

        private static CharacterBody NewBody()
        {
            GameObject root = new GameObject("Character");
            root.AddComponent<Rigidbody2D>();
            CharacterBody body = root.AddComponent<CharacterBody>();
            // GetFields returns the public instance fields, so each public GameObject field of
            // CharacterBody gets a child layer with a renderer, an animator and a movement.
            foreach (FieldInfo field in typeof(CharacterBody).GetFields().Where(f => f.FieldType == typeof(GameObject)))
            {
                GameObject layer = new GameObject(field.Name);
                layer.transform.SetParent(root.transform);
                layer.AddComponent<SpriteRenderer>();
                layer.AddComponent<Animator>();
                layer.AddComponent<Movement>();
                field.SetValue(body, layer);
            }
            // Init runs only after every layer field is set; the CharacterBody was already woken
            // when it was added, before any layer existed.
            body.Init();
            return body;
        }

        private static void Run(int frames, int sleep)
        {
            for (int i = 0; i < frames; i++)
            {
                Thread.Sleep(sleep);
                // The sleep comes before each frame, so time-based sending sees the gap.
                Host.Frame();
            }
        }

        /// <summary>
        /// Sprites come in ordinal file order and are cached per file, so the same frame is always
        /// the same object and Assert.Same can compare them.
        /// </summary>
        private static Sprite[] Sheet(int skin) => Resources.LoadAll<Sprite>("Characters/" + skin);

        /// <summary>The frame of each shown layer (Body, Eyes, Hair, Torso, Feet) is that frame of its skin's sheet.</summary>
        private static void AssertLayers(CharacterBody body, int frame, params int[] skins)
        {
            GameObject[] layers = { body.Body, body.Eyes, body.Hair, body.Torso, body.Feet };
            for (int i = 0; i < layers.Length; i++)
            {
                // skins follows the order of layers, so its five values must stay aligned with
                // Body, Eyes, Hair, Torso and Feet.
                Assert.Same(Sheet(skins[i])[frame], layers[i].GetComponent<SpriteRenderer>().sprite);
            }
        }

        /// <summary>A plain UDP client playing character 2 in channel 1.</summary>
        private UdpClient Other()
        {
            // Port 0 lets the system pick a free local port; Connect makes the server the only
            // peer.
            UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            udp.Connect(IPAddress.Loopback, this.Server.Port);
            Send(udp, new CharacterSelectRequest { CharacterId = 2 });
            Send(udp, new ChannelDataRequest { ChannelId = 1 });
            // The frames let the server answer, and Xs drains the pending datagrams so later reads
            // see only new ones.
            Example.Game.Frames(5);
            Xs(udp, 1);
            return udp;
        }

        private static void Send(UdpClient udp, IMessage message)
        {
            byte[] data = message.GetDataStream();
            udp.Send(data, data.Length);
        }

        private static List<byte[]> Receive(UdpClient udp, int typeId)
        {
            List<byte[]> received = new List<byte[]>();
            IPEndPoint from = null;
            // Reads until the socket is empty; datagrams of other types are consumed and dropped,
            // so a later call cannot see them.
            while (udp.Available > 0)
            {
                byte[] data = udp.Receive(ref from);
                // The type id is the first four bytes, read in the machine's byte order.
                if (BitConverter.ToInt32(data, 0) == typeId)
                {
                    received.Add(data);
                }
            }
            return received;
        }

        /// <summary>The x of every channel state entry for the character that the client received.</summary>
        private static List<float> Xs(UdpClient udp, int characterId)
        {
            List<float> xs = new List<float>();
            foreach (byte[] data in Receive(udp, ChannelStateResponse.TypeId))
            {
                ChannelStateResponse state = new ChannelStateResponse();
                state.ParseDataStream(data);
                // Each entry is 16 bytes, with the character id at offset 0 and x at offset 4; a
                // trailing part shorter than 16 bytes is skipped.
                for (int offset = 0; offset + 16 <= state.SubDataStream.Length; offset += 16)
                {
                    if (BitConverter.ToInt32(state.SubDataStream, offset) == characterId)
                    {
                        xs.Add(BitConverter.ToSingle(state.SubDataStream, offset + 4));
                    }
                }
            }
            return xs;
        }

        private static List<CharacterPosition> Positions(UdpClient udp)
        {
            return Receive(udp, CharacterPosition.TypeId).Select(data =>
            {
                CharacterPosition position = new CharacterPosition();
                position.ParseDataStream(data);
                return position;
            }).ToList();
        }
    }
}
