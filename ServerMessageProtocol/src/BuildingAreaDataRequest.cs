/*
 * Request with type id 31 that carries one building area id. GetDataStream writes the id after the
 * type id, giving eight bytes, and ParseDataStream reads it back from offset 4.
 */
using System;
using System.Collections.Generic;
using MessageProtocolInterface;

namespace Server.MessageProtocol
{
    public class BuildingAreaDataRequest : IMessage
    {
        public const int TypeId = 31;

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
