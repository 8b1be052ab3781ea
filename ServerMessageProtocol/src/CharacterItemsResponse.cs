using System;
using System.Collections.Generic;
using MessageProtocolInterface;

namespace Server.MessageProtocol
{
    /// <summary>
    /// Reply describing one item the character holds. ItemCount is repeated in every message, so
    /// each item is sent as its own message.
    /// </summary>
    public class CharacterItemsResponse : IMessage
    {
        public const int TypeId = 26;

        public int ItemCount;
        public int ItemId;
        public int Quantity;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(ItemCount));
            tBuffer.AddRange(BitConverter.GetBytes(ItemId));
            tBuffer.AddRange(BitConverter.GetBytes(Quantity));

            return tBuffer.ToArray();
        }

        public int GetTypeId()
        {
            return TypeId;
        }

        public void ParseDataStream(byte[] dataStream)
        {
            ItemCount = BitConverter.ToInt32(dataStream, 4);
            ItemId = BitConverter.ToInt32(dataStream, 8);
            Quantity = BitConverter.ToInt32(dataStream, 12);
        }
    }
}
