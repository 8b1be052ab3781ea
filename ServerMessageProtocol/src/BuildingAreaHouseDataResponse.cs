/*
 * Reply with type id 40 carrying one house entry: a count, the house id, a lot id, X and Y, and a
 * Guid. Six ints fill bytes 0 to 23, with the type id first, and the Guid follows as text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MessageProtocolInterface;
using Server.MessageProtocol;

namespace Server.MessageProtocol
{
    public class BuildingAreaHouseDataResponse : IMessage
    {
        public const int TypeId = 40;

        public int HouseCount;
        public int HouseId;
        public int LotId;
        public int HouseX;
        public int HouseY;
        public Guid TransmissionId;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(HouseCount));
            tBuffer.AddRange(BitConverter.GetBytes(HouseId));
            tBuffer.AddRange(BitConverter.GetBytes(LotId));
            tBuffer.AddRange(BitConverter.GetBytes(HouseX));
            tBuffer.AddRange(BitConverter.GetBytes(HouseY));
            // Guid.ToString gives 36 ASCII characters, so UTF-8 encoding adds exactly 36 bytes and
            // the message totals 60.
            tBuffer.AddRange(Encoding.UTF8.GetBytes(TransmissionId.ToString()));
            return tBuffer.ToArray();
        }

        public int GetTypeId()
        {
            return TypeId;
        }

        public void ParseDataStream(byte[] dataStream)
        {
            HouseCount = BitConverter.ToInt32(dataStream, 4);
            HouseId = BitConverter.ToInt32(dataStream, 8);
            LotId = BitConverter.ToInt32(dataStream, 12);
            HouseX = BitConverter.ToInt32(dataStream, 16);
            HouseY = BitConverter.ToInt32(dataStream, 20);
            // Offset 24 is right after the five payload ints; the decoded text must parse as a
            // Guid or the constructor throws.
            TransmissionId = new Guid(new string(Encoding.UTF8.GetChars(dataStream, 24, 36)));
        }
    }
}
