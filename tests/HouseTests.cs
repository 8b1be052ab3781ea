using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BuildingArea;
using Character;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class HouseTests : GameTest
    {
        private static readonly string[] Parts = { "TopLeft", "TopRight", "BottomLeft", "BottomRight" };

        private void StartHouse()
        {
            // Clears the furniture statics first, so objects left by earlier tests cannot change
            // the current item.
            Fresh();
            // Character 1 in channel 2, where the tests below find a HouseController and six
            // furniture items.
            StartGame(1, 2);
        }

        /// <summary>Host.Reset runs no OnDestroy: furniture of earlier tests still hears the static turn event.</summary>
        private static void Fresh()
        {
            FurnitureController.CurrentHouseItem = null;
            // Setting the private event's backing field to null drops every handler at once; if
            // the field is renamed, GetField returns null and this line throws.
            typeof(Movement).GetField("OnViewDirectionChange", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>Runs the command and gives the server's answer time to arrive.</summary>
        private static void Answered(string command)
        {
            Example.Game.Command(command);
            // Forty frames let the reply come back and be handled before the caller checks the
            // screen.
            Example.Game.Frames(40);
        }

        private static string[] Furniture()
        {
            // Matches only the furniture root lines; part lines start with two spaces and a part
            // name, so they are left out.
            return ScreenLines("Furniture (");
        }

        private static int? Faced()
        {
            // Null when nothing is faced, otherwise the item id of the current piece, such as 25
            // in the facing test.
            return FurnitureController.CurrentHouseItem?.ItemId;
        }

        /// <summary>A tagged player whose Body child has the Movement the furniture reads.</summary>
        private static Movement Player(float x, float y)
        {
            Fresh();
            // Resource loads read from the Resources folder beside the test binaries.
            Host.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
            GameObject player = new GameObject("Player");
            player.tag = "Player";
            player.transform.position = new Vector3(x, y, 0f);
            GameObject body = new GameObject("Body");
            body.transform.SetParent(player.transform);
            return body.AddComponent<Movement>();
        }

        /// <summary>A furniture root at the origin with the four parts the example's prefab has.</summary>
        private static FurnitureController NewFurniture()
        {
            GameObject root = new GameObject("Furniture");
            FurnitureController furniture = root.AddComponent<FurnitureController>();
            for (int i = 0; i < 4; i++)
            {
                GameObject part = new GameObject(Parts[i]);
                part.transform.SetParent(root.transform);
                // Places each part 0.16 off the root on both axes: i = 0 gives TopLeft at (-0.16,
                // 0.16), i = 1 TopRight (0.16, 0.16), i = 2 BottomLeft (-0.16, -0.16), i = 3
                // BottomRight (0.16, -0.16).
                part.transform.position = new Vector3(i % 2 == 0 ? -0.16f : 0.16f, i < 2 ? 0.16f : -0.16f, 0f);
                part.AddComponent<SpriteRenderer>();
                part.AddComponent<BoxCollider2D>();
                // One solid collider and one trigger per part; the size test expects both to
                // switch on and off together.
                part.AddComponent<BoxCollider2D>().isTrigger = true;
                part.AddComponent<FurniturePartCollision>().FurnitureController = furniture;
                // Fills the public field of the same name, so the Parts strings must match
                // FurnitureController's field names.
                typeof(FurnitureController).GetField(Parts[i]).SetValue(furniture, part);
            }
            return furniture;
        }

        [Fact]
        public void EnteringTheHouseSetsItAndPlacesEachItemAtItsTile()
        {
            StartHouse();

            Assert.Equal(10, UnityEngine.Object.FindObjectOfType<HouseController>().GetHouse().InnerWidth);
            // Substring(10) cuts the 10 characters of "Furniture ", leaving each root's position
            // in screen order; the first row steps 0.64 in x.
            Assert.Equal(new[] { "(0.80, -0.64)", "(1.44, -0.64)", "(2.08, -0.64)", "(0.80, -1.60)", "(1.76, -1.60)", "(2.72, -1.60)" },
                Furniture().Select(l => l.Substring(10)));
            // The last piece's BottomRight lies 0.16 right of and below its root (2.72, -1.60), at
            // (2.88, -1.76).
            Assert.Single(ScreenLines("  BottomRight (2.88, -1.76) sprite=3_bottom_right"));
        }

        [Fact]
        public void FacingFurnitureMakesItCurrentTurningAwayKeepsItLeavingClearsIt()
        {
            StartHouse();

            Example.Game.Command("a 6");
            Example.Game.Command("w 12");
            // After these moves nothing is faced yet.
            Assert.Null(Faced());
            Example.Game.Command("d 1");
            // A one-step move turns the player toward item 25, which becomes current.
            Assert.Equal(25, Faced());
            Example.Game.Command("a 1");
            // Turning away does not clear the item; only walking off does.
            Assert.Equal(25, Faced());
            Example.Game.Command("s 12");
            Assert.Null(Faced());

            // A chair placed between the table and the sofa: walking on to face the sofa, then leaving
            // the chair, keeps the sofa current.
            Example.Game.Command("a 2");
            Example.Game.Command("w 12");
            // Answered waits until the server has accepted the placed chair before the walk goes
            // on.
            Example.Game.Command("slot 4");
            Answered("f");
            Example.Game.Command("d 16");
            Assert.Equal(25, Faced());
        }

        [Fact]
        public void RemoveTakesTheFacedFurnitureOnTheServersAnswerAndNothingWhenFacingNothing()
        {
            StartHouse();

            // Command returns what was sent; with nothing faced, no remove request goes out and
            // all six items stay.
            Assert.DoesNotContain("HouseItemRemove", Example.Game.Command("r"));
            Assert.Equal(6, Furniture().Length);
            Example.Game.Command("w 24");
            Example.Game.Command("a 12");
            // Removal shows only after the server answers, hence Answered.
            Answered("r");
            Assert.Empty(ScreenLines("Furniture (1.76"));
            Example.Game.Command("d 12");
            Answered("r");
            Assert.Empty(ScreenLines("Furniture (2.72"));
            // Two removals leave 6 - 2 = 4 items.
            Assert.Equal(4, Furniture().Length);
        }

        [Fact]
        public void UsingAFurnitureItemPlacesItOnTheFacedTile()
        {
            StartHouse();

            Example.Game.Command("slot 4");
            Answered("f");
            // The new piece lands at (2.40, -2.56), and its TopLeft sits 0.16 up and left of it,
            // at (2.24, -2.40).
            Assert.Single(ScreenLines("Furniture (2.40, -2.56)"));
            Assert.Single(ScreenLines("  TopLeft (2.24, -2.40) sprite=0_top"));
            Example.Game.Command("slot 5");
            Example.Game.Command("a 20");
            Answered("f");
            Assert.Single(ScreenLines("Furniture (1.76, -2.24)"));
            // Two placements bring the six items to 8.
            Assert.Equal(8, Furniture().Length);

            // The server refuses a piece on tiles that the sofa holds; once it is gone the table takes them.
            Example.Game.Command("d 32");
            Example.Game.Command("w 14");
            Answered("f");
            // Refused, so the count stays 8.
            Assert.Equal(8, Furniture().Length);
            Answered("r");
            // r takes the faced sofa (8 to 7), then f puts the table on the freed tiles (back to
            // 8).
            Answered("f");
            string[] screen = Host.Screen().Split('\n');
            Assert.Equal("Furniture (2.72, -1.60)", Furniture().Last());
            // LastIndexOf finds the new root's line; the next four lines are its parts, each 0.16
            // off (2.72, -1.60).
            Assert.Equal(new[] { "  TopLeft (2.56, -1.44) sprite=0_top_left", "  TopRight (2.88, -1.44) sprite=1_top_right", "  BottomLeft (2.56, -1.76) sprite=2_bottom_left",
                "  BottomRight (2.88, -1.76) sprite=3_bottom_right" }, screen.Skip(Array.LastIndexOf(screen, "Furniture (2.72, -1.60)") + 1).Take(4));
        }

        [Fact]
        public void TheWallFadesWhileThePlayerIsInItsTrigger()
        {
            StartHouse();

            Example.Game.Command("w 90");
            Example.Game.Frames(60);
            // Inside the wall's trigger, the wall's screen line ends with alpha=0.55.
            Assert.EndsWith("alpha=0.55", ScreenLines("HouseWall")[0]);
            Example.Game.Command("s 30");
            Example.Game.Frames(60);
            // After walking back out, no fractional alpha is printed for the wall.
            Assert.DoesNotContain("alpha=0.", ScreenLines("HouseWall")[0]);
        }

        /// <summary>Per part: sprite and collision (N none, U/D offset up/down, UD both, F full).</summary>
        [Theory]
        [InlineData(21, 1, 1, "none N|none N|0_bottom UD|none N")]
        [InlineData(20, 1, 1, "0_top N|none N|1_bottom UD|none N")]
        [InlineData(22, 1, 2, "0_top D|none N|1_bottom U|none N")]
        [InlineData(23, 2, 1, "none N|none N|0_bottom_left UD|1_bottom_right UD")]
        [InlineData(25, 2, 1, "0_top_left N|1_top_right N|2_bottom_left UD|3_bottom_right UD")]
        [InlineData(24, 2, 2, "0_top_left F|1_top_right F|2_bottom_left F|3_bottom_right F")]
        public void EachSizeGetsItsSpritesAndColliders(int itemId, int width, int height, string expected)
        {
            Player(0f, 0f);
            FurnitureController furniture = NewFurniture();
            // Indexed by the CollisionType value, so this order must match the enum's values 0 to
            // 4.
            string[] codes = { "N", "U", "D", "UD", "F" };
            Func<string> shown = () => string.Join("|", Parts.Select(p => furniture.transform.Find(p)).Select(p =>
                (p.GetComponent<SpriteRenderer>().sprite?.name ?? "none") + " " + codes[(int)p.GetComponent<FurniturePartCollision>().CollisionType]));
            HouseItem item = new HouseItem { ItemId = itemId, Width = width, Height = height };

            // Assigning HouseItem applies the sprites and collision types at once.
            furniture.HouseItem = item;
            Assert.Equal(expected, shown());
            foreach (Transform part in Parts.Select(p => furniture.transform.Find(p)))
            {
                bool on = part.GetComponent<FurniturePartCollision>().CollisionType != CollisionType.NoCollision;
                // Both the solid and the trigger collider of a part are enabled exactly when its
                // collision type is not NoCollision.
                Assert.All(part.GetComponents<BoxCollider2D>(), c => Assert.Equal(on, c.enabled));
            }
            // Switching to a 2x2 item (all F) and back must restore the first item's collision
            // types; after the switch only the collision codes are compared.
            furniture.HouseItem = new HouseItem { ItemId = 24, Width = 2, Height = 2 };
            furniture.HouseItem = item;
            Assert.Equal(expected.Split('|').Select(p => p.Split(' ')[1]), shown().Split('|').Select(p => p.Split(' ')[1]));
        }

        /// <summary>The player stands at (dx, dy) from the touched part and faces `facing`.</summary>
        [Theory]
        [InlineData(-0.3f, 0.1f, ViewDirection.Right, true)]
        [InlineData(0.3f, -0.1f, ViewDirection.Left, true)]
        [InlineData(0.1f, 0.3f, ViewDirection.Down, true)]
        [InlineData(-0.1f, -0.3f, ViewDirection.Up, true)]
        [InlineData(-0.3f, 0f, ViewDirection.Left, false)]
        [InlineData(0.25f, 0.25f, ViewDirection.Down, false)]
        public void TouchingAPartMakesTheItemCurrentOnlyWhenFacingIt(float dx, float dy, ViewDirection facing, bool current)
        {
            // The part is moved to the origin below, so (dx, dy) is the player's offset from it;
            // in the first row the player stands 0.3 left of the part, faces right, and the item
            // becomes current.
            Player(dx, dy).CurrentViewDirection = facing;
            FurnitureController furniture = NewFurniture();
            furniture.HouseItem = new HouseItem { ItemId = 24, Width = 2, Height = 2 };
            Transform part = furniture.transform.Find("BottomRight");
            part.position = Vector3.zero;

            // Calls the trigger handlers directly instead of waiting for physics.
            furniture.TriggerEnter(part);
            Assert.Equal(current, FurnitureController.CurrentHouseItem == furniture.HouseItem);
            furniture.TriggerExit();
            // In every row, leaving clears the current item, whether or not entering set it.
            Assert.Null(FurnitureController.CurrentHouseItem);
        }

        [Fact]
        public void PlacingPutsTheItemInItsTileAndRemovingTakesItOutByTile()
        {
            Player(0f, 0f);
            FurnitureController prefab = NewFurniture();
            // Host.MakePrefab marks the hand-built furniture as a prefab, so HouseController can
            // use it as FurniturePrefab.
            Host.MakePrefab(prefab.gameObject);
            HouseController house = new GameObject("HouseController").AddComponent<HouseController>();
            house.FurniturePrefab = prefab.gameObject;
            house.AddHouseItem(new HouseItem { ItemId = 20, X = 2, Y = 3, Width = 1, Height = 1 });

            house.PlaceHouseItems();
            Vector3 position = house.GetHouseItemGameObject(2, 3).transform.position;
            // Rounded to three decimals, so float noise does not fail the tuple compare.
            Assert.Equal((0.8f, -0.96f), ((float)Math.Round(position.x, 3), (float)Math.Round(position.y, 3)));
            // Arguments are (x, y): the swapped coordinates match no item, so nothing is removed.
            house.RemoveHouseItem(3, 2);
            Assert.NotNull(house.GetHouseItemGameObject(2, 3));
            house.RemoveHouseItem(2, 3);
            Assert.Null(house.GetHouseItemGameObject(2, 3));
            // Removing the only item leaves the house's item list empty.
            Assert.Empty(house.GetHouseItems());
        }
    }
}
