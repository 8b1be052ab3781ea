using System;
using System.Collections.Generic;
using MessageProtocolInterface;

namespace Server.MessageProtocol
{
    /// <summary>
    /// Reply describing one warp of a channel, its position as floats. WarpCount is repeated in
    /// every message, so each warp is sent as its own message.
    /// </summary>
    public class ChannelWarpsResponse : IMessage
    {
        public const int TypeId = 44;

        public int WarpCount;
        public int WarpId;
        public int ChannelId;
        public float X;
        public float Y;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(WarpCount));
            tBuffer.AddRange(BitConverter.GetBytes(WarpId));
            tBuffer.AddRange(BitConverter.GetBytes(ChannelId));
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
            WarpCount = BitConverter.ToInt32(dataStream, 4);
            WarpId = BitConverter.ToInt32(dataStream, 8);
            ChannelId = BitConverter.ToInt32(dataStream, 12);
            X = BitConverter.ToSingle(dataStream, 16);
            Y = BitConverter.ToSingle(dataStream, 20);
        }
    }
}
