/*
 * Packs an item id, a lot id and a tile into a 20-byte message of five Int32 values and unpacks it
 * at the same offsets. The type id comes first and is skipped when reading.
 */
using System;
using System.Collections.Generic;
using MessageProtocolInterface;

namespace Server.MessageProtocol
{
    /// <summary>
    /// Request to use an item on a tile. LotId is 0 inside a house. The stream is 20 bytes.
    /// </summary>
    public class ItemUseRequest : IMessage
    {
        public const int TypeId = 61;

        public int ItemId;
        public int LotId;
        public int X;
        public int Y;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(ItemId));
            tBuffer.AddRange(BitConverter.GetBytes(LotId));
            tBuffer.AddRange(BitConverter.GetBytes(X));
            tBuffer.AddRange(BitConverter.GetBytes(Y));

            return tBuffer.ToArray();
        }

        public int GetTypeId()
        {
            return TypeId;
        }

        public void ParseDataStream(byte[] dataStream)
        {
            // Offsets 4, 8, 12 and 16 follow the write order ItemId, LotId, X, Y. An array shorter
            // than 20 bytes makes BitConverter throw.
            ItemId = BitConverter.ToInt32(dataStream, 4);
            LotId = BitConverter.ToInt32(dataStream, 8);
            X = BitConverter.ToInt32(dataStream, 12);
            Y = BitConverter.ToInt32(dataStream, 16);
        }
    }
}
