/*
 * Checks how MessageManager groups awaited responses. A loopback UdpClient plays the server, the
 * game's static socket connects to it, and the first request that arrives tells the test the
 * client's endpoint. Datagrams are then sent back. Handle waits, runs HandleReceivedMessages and
 * reads the item database that the handling fills.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Game;
using NetworkManagement;
using Server.MessageProtocol;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MessageManagerTests : IDisposable
    {
        private readonly UdpClient server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        private IPEndPoint client = new IPEndPoint(IPAddress.Any, 0);

        [Fact]
        public void AwaitedMessagesAreHandedOnTogetherOnceTheirCountHasArrivedBrokenOnesAreDropped()
        {
            Host.Reset();
            GameManager.CurrentItemDatabase = new ItemDatabase();
            NetworkManagement.NetworkManagement.Connect("127.0.0.1", ((IPEndPoint)this.server.Client.LocalEndPoint).Port);
            NetworkManagement.NetworkManagement.UdpSocket.Send(new CharacterSelectRequest { CharacterId = 1 });
            // Receive fills client with the game socket's address, which every Send below targets.
            this.server.Receive(ref this.client);

            MessageManager.AddAwatedResponse(CharacterItemsResponse.TypeId);
            // This datagram and the next form no valid message; they must be dropped and not
            // counted.
            Send(new byte[] { 26, 0, 0, 0, 2 });
            Send(BitConverter.GetBytes(999));
            Send(Items(2, 1));
            // Only one of the two items the messages announce has arrived, so nothing is handed
            // on.
            Assert.Empty(Handle());

            Send(Items(2, 2));
            // The second item completes the announced count, and both are handed on together.
            Assert.Equal(2, Handle().Count);

            // no longer awaited: each message alone
            Send(Items(2, 3));
            // The database now holds just this one item, so each handed batch replaces its
            // contents.
            Assert.Single(Handle());

            // an expected count set by the caller wins over the count the messages carry
            MessageManager.AddAwatedResponse(CharacterItemsResponse.TypeId);
            MessageManager.SetAwatedResponseExpectedCount(CharacterItemsResponse.TypeId, 1);
            Send(Items(5, 4));
            // Handed on after one message, although the message announces five.
            Assert.Equal(4, Assert.Single(Handle()).Id);
        }

        private static byte[] Items(int count, int itemId)
        {
            return new CharacterItemsResponse { ItemCount = count, ItemId = itemId, Quantity = 1 }.GetDataStream();
        }

        private void Send(byte[] dataStream)
        {
            this.server.Send(dataStream, dataStream.Length, this.client);
        }

        /// <summary>Waits until the datagrams sent so far have arrived, then hands them on.</summary>
        private System.Collections.Generic.List<Inventory.Item> Handle()
        {
            // 100 ms lets the datagrams reach the game socket before handling.
            Thread.Sleep(100);
            MessageManager.HandleReceivedMessages();
            return GameManager.CurrentItemDatabase.Database;
        }

        public void Dispose()
        {
            // The game socket is static; closing it lets the next test connect anew.
            NetworkManagement.NetworkManagement.UdpSocket?.Close();
            this.server.Dispose();
        }
    }
}
