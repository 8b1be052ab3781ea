/*
 * Carries seven ints after the type id, in the machine's byte order. Each field sits at offset 4 ×
 * (its position + 1): HouseId at 4, up to CharacterId at 28. The position and inner size are whole
 * numbers here, not floats. GetDataStream and ParseDataStream must keep the same order, because
 * nothing in the stream marks which field is which.
 */
using System;
using System.Collections.Generic;
using MessageProtocolInterface;

namespace Server.MessageProtocol
{
    /// <summary>
    /// Reply describing a house: its lot, position, inner size and owner. The stream is 32 bytes.
    /// </summary>
    public class HouseDataResponse : IMessage
    {
        public const int TypeId = 51;

        public int HouseId;
        public int LotId;
        public int X;
        public int Y;
        public int InnerWidth;
        public int InnerHeight;
        public int CharacterId;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(HouseId));
            tBuffer.AddRange(BitConverter.GetBytes(LotId));
            tBuffer.AddRange(BitConverter.GetBytes(X));
            tBuffer.AddRange(BitConverter.GetBytes(Y));
            tBuffer.AddRange(BitConverter.GetBytes(InnerWidth));
            tBuffer.AddRange(BitConverter.GetBytes(InnerHeight));
            tBuffer.AddRange(BitConverter.GetBytes(CharacterId));

            return tBuffer.ToArray();
        }

        public int GetTypeId()
        {
            return TypeId;
        }

        public void ParseDataStream(byte[] dataStream)
        {
            // Parsing begins at offset 4, past the type id, which the caller is expected to have
            // matched already.
            HouseId = BitConverter.ToInt32(dataStream, 4);
            LotId = BitConverter.ToInt32(dataStream, 8);
            X = BitConverter.ToInt32(dataStream, 12);
            Y = BitConverter.ToInt32(dataStream, 16);
            InnerWidth = BitConverter.ToInt32(dataStream, 20);
            InnerHeight = BitConverter.ToInt32(dataStream, 24);
            // CharacterId ends at byte 32, the full length of the stream.
            CharacterId = BitConverter.ToInt32(dataStream, 28);
        }
    }
}
