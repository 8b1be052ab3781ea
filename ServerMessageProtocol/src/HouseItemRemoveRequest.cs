/*
 * Turns a house id and a tile position into a 16-byte message and back again. GetDataStream writes
 * four Int32 values in field order, and ParseDataStream reads them back at the same offsets, so a
 * change to one method must be made in the other.
 */
using System;
using System.Collections.Generic;
using MessageProtocolInterface;

namespace Server.MessageProtocol
{
    /// <summary>
    /// Request to remove the furniture item on a tile of a house. The stream is 16 bytes.
    /// </summary>
    public class HouseItemRemoveRequest : IMessage
    {
        public const int TypeId = 54;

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
            // Offset 4 skips the type id, which is not read back. The array must hold at least 16
            // bytes, or BitConverter throws.
            HouseId = BitConverter.ToInt32(dataStream, 4);
            X = BitConverter.ToInt32(dataStream, 8);
            Y = BitConverter.ToInt32(dataStream, 12);
        }
    }
}
