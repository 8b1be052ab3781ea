using System;
using System.Collections.Generic;
using MessageProtocolInterface;

namespace Server.MessageProtocol
{
    /// <summary>
    /// Request to make a lot the character's home. The stream is 8 bytes: the type id followed by
    /// LotId.
    /// </summary>
    public class LotSetHomeRequest : IMessage
    {
        public const int TypeId = 38;

        public int LotId;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(LotId));

            return tBuffer.ToArray();
        }

        public int GetTypeId()
        {
            return TypeId;
        }

        public void ParseDataStream(byte[] dataStream)
        {
            LotId = BitConverter.ToInt32(dataStream, 4);
        }
    }
}
