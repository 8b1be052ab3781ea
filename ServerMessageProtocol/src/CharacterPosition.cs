/*
 * Sends the position and view direction as four 4-byte fields in the machine's byte order: type
 * id, X, Y and ViewDirection. ParseDataStream reads from offset 4 and skips the type id. The
 * floats are copied bit for bit, so both ends must share the same float layout and byte order.
 */
using System;
using System.Collections.Generic;
using MessageProtocolInterface;

namespace Server.MessageProtocol
{
    /// <summary>
    /// The character's position as floats and its view direction, sent while it moves. The stream
    /// is 16 bytes.
    /// </summary>
    public class CharacterPosition : IMessage
    {
        public const int TypeId = 112;

        public float X;
        public float Y;
        public int ViewDirection;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(X));
            tBuffer.AddRange(BitConverter.GetBytes(Y));
            tBuffer.AddRange(BitConverter.GetBytes(ViewDirection));

            return tBuffer.ToArray();
        }

        public int GetTypeId()
        {
            return TypeId;
        }

        public void ParseDataStream(byte[] dataStream)
        {
            // The floats X and Y sit at offsets 4 and 8, and the int ViewDirection sits at offset
            // 12.
            X = BitConverter.ToSingle(dataStream, 4);
            Y = BitConverter.ToSingle(dataStream, 8);
            ViewDirection = BitConverter.ToInt32(dataStream, 12);
        }
    }
}
