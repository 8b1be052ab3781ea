/*
 * Reply with type id 84 carrying one NPC entry: a count, the NPC id, float X and Y, a channel id
 * and a view direction. GetDataStream writes the type id and then these six values, four bytes
 * each, 28 bytes in all. ParseDataStream reads them back from offsets 4 through 24.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MessageProtocolInterface;

namespace Server.MessageProtocol
{
    public class ChannelNpcResponse : IMessage
    {
        public const int TypeId = 84;

        public int NpcCount;

        public int NpcId;
        public float NpcX;
        public float NpcY;
        public int ChannelId;
        public int ViewDirection;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(NpcCount));
            tBuffer.AddRange(BitConverter.GetBytes(NpcId));
            tBuffer.AddRange(BitConverter.GetBytes(NpcX));
            tBuffer.AddRange(BitConverter.GetBytes(NpcY));
            tBuffer.AddRange(BitConverter.GetBytes(ChannelId));
            tBuffer.AddRange(BitConverter.GetBytes(ViewDirection));
            
            return tBuffer.ToArray();
        }

        public int GetTypeId()
        {
            return TypeId;
        }

        public void ParseDataStream(byte[] dataStream)
        {
            NpcCount = BitConverter.ToInt32(dataStream, 4);
            NpcId = BitConverter.ToInt32(dataStream, 8);
            // X and Y are single-precision floats, read with ToSingle at offsets 12 and 16 to
            // match how GetBytes(float) wrote them.
            NpcX = BitConverter.ToSingle(dataStream, 12);
            NpcY = BitConverter.ToSingle(dataStream, 16);
            ChannelId = BitConverter.ToInt32(dataStream, 20);
            ViewDirection = BitConverter.ToInt32(dataStream, 24);
        }
    }
}
