/*
 * Reply with type id 121 carrying one loot object entry: a count, the object's id, channel, X and
 * Y, a loot type id, a lootable flag and a Guid. Both methods rely on the same fixed layout, with
 * the type id at offset 0 and each later field at a set offset.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MessageProtocolInterface;

namespace Server.MessageProtocol
{
    public class ChannelLootObjectsResponse : IMessage
    {
        public const int TypeId = 121;

        public int Count;
        public int LootObjectId;
        public int ChannelId;
        public int LootObjectX;
        public int LootObjectY;
        public int LootTypeId;
        public bool IsLootable;
        public Guid TransmissionId;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(Count));
            tBuffer.AddRange(BitConverter.GetBytes(LootObjectId));
            tBuffer.AddRange(BitConverter.GetBytes(ChannelId));
            tBuffer.AddRange(BitConverter.GetBytes(LootObjectX));
            tBuffer.AddRange(BitConverter.GetBytes(LootObjectY));
            tBuffer.AddRange(BitConverter.GetBytes(LootTypeId));
            // A bool serialises to one byte, which puts the Guid text at offset 29 instead of 32.
            tBuffer.AddRange(BitConverter.GetBytes(IsLootable));
            tBuffer.AddRange(Encoding.UTF8.GetBytes(TransmissionId.ToString()));

            return tBuffer.ToArray();
        }

        public int GetTypeId()
        {
            return TypeId;
        }

        public void ParseDataStream(byte[] dataStream)
        {
            Count = BitConverter.ToInt32(dataStream, 4);
            LootObjectId = BitConverter.ToInt32(dataStream, 8);
            ChannelId = BitConverter.ToInt32(dataStream, 12);
            LootObjectX = BitConverter.ToInt32(dataStream, 16);
            LootObjectY = BitConverter.ToInt32(dataStream, 20);
            LootTypeId = BitConverter.ToInt32(dataStream, 24);
            IsLootable = BitConverter.ToBoolean(dataStream, 28);
            // The 36-character Guid text runs from byte 29 to byte 64, so the stream needs at
            // least 65 bytes.
            TransmissionId = new Guid(new string(Encoding.UTF8.GetChars(dataStream, 29, 36)));
        }
    }
}
