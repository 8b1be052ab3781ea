/*
 * Request with type id 39 that carries one building area id. It encodes as the type id and then
 * BuildingAreaId, eight bytes in all. Parsing reads the id from offset 4 because the type id comes
 * first.
 */
using System;
using System.Collections.Generic;
using MessageProtocolInterface;
using Server.MessageProtocol;

namespace Server.MessageProtocol
{
    public class BuildingAreaHouseDataRequest : IMessage
    {
        public const int TypeId = 39;

        public int BuildingAreaId;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(BuildingAreaId));

            return tBuffer.ToArray();
        }

        public int GetTypeId()
        {
            return TypeId;
        }

        public void ParseDataStream(byte[] dataStream)
        {
            BuildingAreaId = BitConverter.ToInt32(dataStream, 4);
        }
    }
}
