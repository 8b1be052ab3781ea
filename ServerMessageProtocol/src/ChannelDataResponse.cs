/*
 * Reply with type id 9 carrying three ints about a channel: its id, a channel type id and a
 * reference id. ChannelTypeId is a payload value, separate from the constant TypeId at offset 0.
 * The stream is 16 bytes, and ParseDataStream reads the three values at offsets 4, 8 and 12.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MessageProtocolInterface;

namespace Server.MessageProtocol
{
    public class ChannelDataResponse : IMessage
    {
        public const int TypeId = 9;

        public int ChannelId;
        public int ChannelTypeId;
        public int ChannelReferenceId;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(ChannelId));
            tBuffer.AddRange(BitConverter.GetBytes(ChannelTypeId));
            tBuffer.AddRange(BitConverter.GetBytes(ChannelReferenceId));

            return tBuffer.ToArray();
        }

        public int GetTypeId()
        {
            return TypeId;
        }

        public void ParseDataStream(byte[] dataStream)
        {
            ChannelId = BitConverter.ToInt32(dataStream, 4);
            ChannelTypeId = BitConverter.ToInt32(dataStream, 8);
            ChannelReferenceId = BitConverter.ToInt32(dataStream, 12);
        }
    }
}
