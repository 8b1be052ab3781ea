using System;
using System.Collections.Generic;
using MessageProtocolInterface;

namespace Server.MessageProtocol
{
    /// <summary>
    /// Request to remove the portal of a channel. The stream is 8 bytes: the type id followed by
    /// ChannelId.
    /// </summary>
    public class PortalRemoveRequest : IMessage
    {
        public const int TypeId = 72;

        public int ChannelId;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(ChannelId));

            return tBuffer.ToArray();
        }

        public int GetTypeId()
        {
            return TypeId;
        }

        public void ParseDataStream(byte[] dataStream)
        {
            ChannelId = BitConverter.ToInt32(dataStream, 4);
        }
    }
}
