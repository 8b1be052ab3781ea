/*
 * Carries the field position as two ints after the type id, each written in the machine's byte
 * order. Both GetDataStream and ParseDataStream use fixed offsets: FarmAreaX at 4 and FarmAreaY at
 * 8.
 */
using System;
using System.Collections.Generic;
using MessageProtocolInterface;

namespace Server.MessageProtocol
{
    /// <summary>
    /// Request to harvest the farm field at a position. The stream is 12 bytes.
    /// </summary>
    public class FarmAreaFieldCropRequest : IMessage
    {
        public const int TypeId = 60;

        public int FarmAreaX;
        public int FarmAreaY;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(FarmAreaX));
            tBuffer.AddRange(BitConverter.GetBytes(FarmAreaY));

            return tBuffer.ToArray();
        }

        public int GetTypeId()
        {
            return TypeId;
        }

        public void ParseDataStream(byte[] dataStream)
        {
            // Parsing does not check the type id, so the caller must already know that the stream
            // is this message.
            FarmAreaX = BitConverter.ToInt32(dataStream, 4);
            FarmAreaY = BitConverter.ToInt32(dataStream, 8);
        }
    }
}
