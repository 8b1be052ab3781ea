/*
 * Reply with type id 111 that carries a channel id, an index and a count, followed by a raw byte
 * payload capped at 1008 bytes. Both methods clip the payload to that cap, so a stream from
 * GetDataStream is at most 16 header bytes plus 1008, which is 1024 in all.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MessageProtocolInterface;

namespace Server.MessageProtocol
{
    public class ChannelStateResponse : IMessage
    {
        public const int TypeId = 111;

        public int ChannelId;
        public int ChannelStateIndex;
        public int ChannelStateCount;

        public byte[] SubDataStream;
        public const int SubDataStreamMaxLength = 1008;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            // SubDataStream must be assigned before this call, because a null value throws at
            // .Length. A longer payload, say 1500 bytes, is cut to its first 1008.
            int tSubDataStreamLength = SubDataStream.Length;
            if (tSubDataStreamLength > SubDataStreamMaxLength)
                tSubDataStreamLength = SubDataStreamMaxLength;
            byte[] tSubDataStreamCopy = new byte[tSubDataStreamLength];
            Array.Copy(SubDataStream, tSubDataStreamCopy, tSubDataStreamLength);

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(ChannelId));
            tBuffer.AddRange(BitConverter.GetBytes(ChannelStateIndex));
            tBuffer.AddRange(BitConverter.GetBytes(ChannelStateCount));
            tBuffer.AddRange(tSubDataStreamCopy);

            return tBuffer.ToArray();
        }

        public int GetTypeId()
        {
            return TypeId;
        }

        public void ParseDataStream(byte[] dataStream)
        {
            ChannelId = BitConverter.ToInt32(dataStream, 4);
            ChannelStateIndex = BitConverter.ToInt32(dataStream, 8);
            ChannelStateCount = BitConverter.ToInt32(dataStream, 12);

            // The ToInt32 read at offset 12 already requires 16 bytes, so this length is never
            // negative; for example, a 20-byte stream yields a 4-byte payload.
            int tStreamLength = dataStream.Length - 16;
            if (tStreamLength > SubDataStreamMaxLength) tStreamLength = SubDataStreamMaxLength;

            SubDataStream = new byte[tStreamLength];
            Array.Copy(dataStream, 16, SubDataStream, 0, tStreamLength);
        }
    }
}
