/*
 * Describes one furniture item of a house as a 32-byte message of eight Int32 values: the type id,
 * the item count, then the house, item, tile position and size. ParseDataStream reads the fields
 * at offsets 4 to 28 in the order GetDataStream writes them. A field added to one method must be
 * added to the other at the same place, or every later offset shifts.
 */
using System;
using System.Collections.Generic;
using MessageProtocolInterface;

namespace Server.MessageProtocol
{
    /// <summary>
    /// Reply describing one furniture item in a house. HouseItemCount is repeated in every message,
    /// so each item is sent as its own message.
    /// </summary>
    public class HouseItemsResponse : IMessage
    {
        public const int TypeId = 53;

        public int HouseItemCount;
        public int HouseId;
        public int ItemId;
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(HouseItemCount));
            tBuffer.AddRange(BitConverter.GetBytes(HouseId));
            tBuffer.AddRange(BitConverter.GetBytes(ItemId));
            tBuffer.AddRange(BitConverter.GetBytes(X));
            tBuffer.AddRange(BitConverter.GetBytes(Y));
            tBuffer.AddRange(BitConverter.GetBytes(Width));
            tBuffer.AddRange(BitConverter.GetBytes(Height));

            return tBuffer.ToArray();
        }

        public int GetTypeId()
        {
            return TypeId;
        }

        public void ParseDataStream(byte[] dataStream)
        {
            // Unlike the other house messages, offset 4 holds the count and not the house id. Each
            // field sits 4 bytes after the previous one, up to Height at 28, so the array must
            // hold 32 bytes.
            HouseItemCount = BitConverter.ToInt32(dataStream, 4);
            HouseId = BitConverter.ToInt32(dataStream, 8);
            ItemId = BitConverter.ToInt32(dataStream, 12);
            X = BitConverter.ToInt32(dataStream, 16);
            Y = BitConverter.ToInt32(dataStream, 20);
            Width = BitConverter.ToInt32(dataStream, 24);
            Height = BitConverter.ToInt32(dataStream, 28);
        }
    }
}
