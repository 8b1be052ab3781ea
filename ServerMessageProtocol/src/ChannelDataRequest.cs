/*
 * Request with type id 8 for one channel's data. The byte form is the type id followed by
 * ChannelId, both four-byte ints, and parsing reads only ChannelId at offset 4.
 */
using System;
using System.Collections.Generic;
using MessageProtocolInterface;

namespace Server.MessageProtocol
{
    public class ChannelDataRequest : IMessage
    {
        public const int TypeId = 8;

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
