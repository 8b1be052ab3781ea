/*
 * Request with type id 35 naming one lot by id. The encoded form is the type id followed by LotId,
 * eight bytes in all, and ParseDataStream skips the first four bytes to read LotId from that same
 * layout.
 */
using System;
using System.Collections.Generic;
using MessageProtocolInterface;
using Server.MessageProtocol;

namespace Server.MessageProtocol
{
    public class BuildingAreaFarmAreaFieldDataRequest : IMessage
    {
        public const int TypeId = 35;

        public int LotId;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(LotId));

            return tBuffer.ToArray();
        }

        public int GetTypeId()
        {
            return TypeId;
        }

        public void ParseDataStream(byte[] dataStream)
        {
            LotId = BitConverter.ToInt32(dataStream, 4);
        }
    }
}
