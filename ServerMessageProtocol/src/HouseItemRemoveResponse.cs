/*
 * Writes and reads a house id and a tile in the same 16-byte layout as the removal request; only
 * the leading type id, 55, differs.
 */
using System;
using System.Collections.Generic;
using MessageProtocolInterface;

namespace Server.MessageProtocol
{
    /// <summary>
    /// Reply telling that the furniture item on a tile of a house was removed. The stream is 16
    /// bytes.
    /// </summary>
    public class HouseItemRemoveResponse : IMessage
    {
        public const int TypeId = 55;

        public int HouseId;
        public int X;
        public int Y;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(HouseId));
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
            // Reads at offsets 4, 8 and 12 in the machine byte order that BitConverter also writes
            // in. The leading type id is skipped, and an array shorter than 16 bytes makes
            // BitConverter throw.
            HouseId = BitConverter.ToInt32(dataStream, 4);
            X = BitConverter.ToInt32(dataStream, 8);
            Y = BitConverter.ToInt32(dataStream, 12);
        }
    }
}
