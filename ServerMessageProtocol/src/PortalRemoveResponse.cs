using System;
using System.Collections.Generic;
using MessageProtocolInterface;

namespace Server.MessageProtocol
{
    /// <summary>
    /// Reply telling that a portal was removed. The stream is 8 bytes: the type id followed by
    /// WarpId.
    /// </summary>
    public class PortalRemoveResponse : IMessage
    {
        public const int TypeId = 73;

        public int WarpId;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(WarpId));

            return tBuffer.ToArray();
        }

        public int GetTypeId()
        {
            return TypeId;
        }

        public void ParseDataStream(byte[] dataStream)
        {
            WarpId = BitConverter.ToInt32(dataStream, 4);
        }
    }
}
