/*
 * Reply with type id 36 that describes one farm field record: a count, the lot id, the field's X
 * and Y, a plant id, a plant type and a Guid. GetDataStream lays out seven four-byte ints,
 * starting with the type id, then the Guid text. ParseDataStream reads the values back at the
 * matching offsets.
 */
using System;
using System.Collections.Generic;
using MessageProtocolInterface;
using Server.MessageProtocol;

namespace Server.MessageProtocol
{
    public class BuildingAreaFarmAreaFieldDataResponse : IMessage
    {
        public const int TypeId = 36;

        public int FarmAreaFieldCount;
        public int LotId;
        public int FarmAreaFieldX;
        public int FarmAreaFieldY;
        public int PlantId;
        public int PlantType;
        public Guid TransmissionId;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(FarmAreaFieldCount));
            tBuffer.AddRange(BitConverter.GetBytes(LotId));
            tBuffer.AddRange(BitConverter.GetBytes(FarmAreaFieldX));
            tBuffer.AddRange(BitConverter.GetBytes(FarmAreaFieldY));
            tBuffer.AddRange(BitConverter.GetBytes(PlantId));
            tBuffer.AddRange(BitConverter.GetBytes(PlantType));
            // The Guid is written as its 36-character text form, so the full stream is 28 + 36 =
            // 64 bytes.
            tBuffer.AddRange(System.Text.Encoding.UTF8.GetBytes(TransmissionId.ToString()));

            return tBuffer.ToArray();
        }

        public int GetTypeId()
        {
            return TypeId;
        }

        public void ParseDataStream(byte[] dataStream)
        {
            FarmAreaFieldCount = BitConverter.ToInt32(dataStream, 4);
            LotId = BitConverter.ToInt32(dataStream, 8);
            FarmAreaFieldX = BitConverter.ToInt32(dataStream, 12);
            FarmAreaFieldY = BitConverter.ToInt32(dataStream, 16);
            PlantId = BitConverter.ToInt32(dataStream, 20);
            PlantType = BitConverter.ToInt32(dataStream, 24);
            // Reading 36 bytes from offset 28 needs all 64 bytes present; a shorter array throws
            // before the Guid is built.
            TransmissionId = new Guid(new string(System.Text.Encoding.UTF8.GetChars(dataStream, 28, 36)));
        }
    }
}
