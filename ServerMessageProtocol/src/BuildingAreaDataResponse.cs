/*
 * Reply with type id 32 that carries a building area id and four open flags, one per compass side.
 * BitConverter serialises them in the machine's byte order into a 12-byte array, with the type id
 * first.
 */
using System;
using System.Collections.Generic;
using MessageProtocolInterface;

namespace Server.MessageProtocol
{
    public class BuildingAreaDataResponse : IMessage
    {
        public const int TypeId = 32;

        public int BuildingAreaId;
        public bool NorthOpen;
        public bool EastOpen;
        public bool SouthOpen;
        public bool WestOpen;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(BuildingAreaId));
            // BitConverter.GetBytes(bool) yields a single byte, so the four flags fill bytes 8 to
            // 11 instead of taking four bytes each.
            tBuffer.AddRange(BitConverter.GetBytes(NorthOpen));
            tBuffer.AddRange(BitConverter.GetBytes(EastOpen));
            tBuffer.AddRange(BitConverter.GetBytes(SouthOpen));
            tBuffer.AddRange(BitConverter.GetBytes(WestOpen));

            return tBuffer.ToArray();
        }

        public int GetTypeId()
        {
            return TypeId;
        }

        public void ParseDataStream(byte[] dataStream)
        {
            BuildingAreaId = BitConverter.ToInt32(dataStream, 4);
            // ToBoolean treats any nonzero byte as true.
            NorthOpen = BitConverter.ToBoolean(dataStream, 8);
            EastOpen = BitConverter.ToBoolean(dataStream, 9);
            SouthOpen = BitConverter.ToBoolean(dataStream, 10);
            WestOpen = BitConverter.ToBoolean(dataStream, 11);
        }
    }
}
