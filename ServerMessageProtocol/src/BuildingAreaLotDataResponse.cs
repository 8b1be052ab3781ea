/*
 * Reply with type id 34 describing one lot: a count, lot and building area ids, a character id,
 * position, size, two prices, a for-sale flag and a Guid. GetDataStream writes the fields in
 * declaration order, and ParseDataStream reads them back at fixed offsets. Both methods must
 * change together whenever a field is added or moved.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MessageProtocolInterface;
using Server.MessageProtocol;

namespace Server.MessageProtocol
{
    public class BuildingAreaLotDataResponse : IMessage
    {
        public const int TypeId = 34;

        public int LotCount;
        public int LotId;
        public int BuildingAreaId;
        public int CharacterId;
        public int LotX;
        public int LotY;
        public int LotWidth;
        public int LotHeight;
        public int LotPrice;
        public bool LotIsForSale;
        public int LotHousePrice;
        public Guid TransmissionId;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(LotCount));
            tBuffer.AddRange(BitConverter.GetBytes(LotId));
            tBuffer.AddRange(BitConverter.GetBytes(BuildingAreaId));
            tBuffer.AddRange(BitConverter.GetBytes(CharacterId));
            tBuffer.AddRange(BitConverter.GetBytes(LotX));
            tBuffer.AddRange(BitConverter.GetBytes(LotY));
            tBuffer.AddRange(BitConverter.GetBytes(LotWidth));
            tBuffer.AddRange(BitConverter.GetBytes(LotHeight));
            tBuffer.AddRange(BitConverter.GetBytes(LotPrice));
            // The flag takes one byte, so every field after it sits at an odd offset:
            // LotHousePrice at 41 and the Guid text at 45.
            tBuffer.AddRange(BitConverter.GetBytes(LotIsForSale));
            tBuffer.AddRange(BitConverter.GetBytes(LotHousePrice));
            tBuffer.AddRange(Encoding.UTF8.GetBytes(TransmissionId.ToString()));

            return tBuffer.ToArray();
        }

        public int GetTypeId()
        {
            return TypeId;
        }

        public void ParseDataStream(byte[] dataStream)
        {
            LotCount = BitConverter.ToInt32(dataStream, 4);
            LotId = BitConverter.ToInt32(dataStream, 8);
            BuildingAreaId = BitConverter.ToInt32(dataStream, 12);
            CharacterId = BitConverter.ToInt32(dataStream, 16);
            LotX = BitConverter.ToInt32(dataStream, 20);
            LotY = BitConverter.ToInt32(dataStream, 24);
            LotWidth = BitConverter.ToInt32(dataStream, 28);
            LotHeight = BitConverter.ToInt32(dataStream, 32);
            LotPrice = BitConverter.ToInt32(dataStream, 36);
            LotIsForSale = BitConverter.ToBoolean(dataStream, 40);
            // Offset 41 is 40 plus the single bool byte; BitConverter reads ints at any offset, so
            // no padding is needed.
            LotHousePrice = BitConverter.ToInt32(dataStream, 41);
            // The 36-byte Guid text ends at byte 81, which is the full length of a stream built by
            // GetDataStream.
            TransmissionId = new Guid(new string(Encoding.UTF8.GetChars(dataStream, 45, 36)));
        }
    }
}
