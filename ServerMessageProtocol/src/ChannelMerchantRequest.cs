/*
 * Request with type id 142 naming one channel. GetDataStream builds an eight-byte stream from the
 * type id and ChannelId. ParseDataStream skips the four-byte type id and reads ChannelId at offset
 * 4 to match.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MessageProtocolInterface;

namespace Server.MessageProtocol
{
    public class ChannelMerchantRequest : IMessage
    {
        public const int TypeId = 142;

        public int ChannelId;

        public void ParseDataStream(byte[] dataStream)
        {
            ChannelId = BitConverter.ToInt32(dataStream, 4);
        }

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
    }
}
