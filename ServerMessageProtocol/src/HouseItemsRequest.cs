using System;
using System.Collections.Generic;
using MessageProtocolInterface;

namespace Server.MessageProtocol
{
    /// <summary>
    /// Request for the furniture in a house. The stream is 8 bytes: the type id followed by
    /// HouseId.
    /// </summary>
    public class HouseItemsRequest : IMessage
    {
        public const int TypeId = 52;

        public int HouseId;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(HouseId));

            return tBuffer.ToArray();
        }

        public int GetTypeId()
        {
            return TypeId;
        }

        public void ParseDataStream(byte[] dataStream)
        {
            HouseId = BitConverter.ToInt32(dataStream, 4);
        }
    }
}
