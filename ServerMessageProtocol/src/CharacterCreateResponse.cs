/*
 * Writes and reads the reply to a character creation as three 4-byte ints in a fixed order, so
 * ParseDataStream reads back exactly what GetDataStream wrote.
 */
using System;
using System.Collections.Generic;
using MessageProtocolInterface;

namespace Server.MessageProtocol
{
    /// <summary>
    /// Reply to a character creation: the new CharacterId and ErrorCode (0 created, 1 name taken).
    /// The stream is 12 bytes.
    /// </summary>
    public class CharacterCreateResponse : IMessage
    {
        public const int TypeId = 24;

        public int CharacterId;
        public int ErrorCode;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(CharacterId));
            tBuffer.AddRange(BitConverter.GetBytes(ErrorCode));

            return tBuffer.ToArray();
        }

        public int GetTypeId()
        {
            return TypeId;
        }

        public void ParseDataStream(byte[] dataStream)
        {
            // The type id at offset 0 is skipped and not checked; a stream shorter than 12 bytes
            // makes BitConverter throw.
            CharacterId = BitConverter.ToInt32(dataStream, 4);
            ErrorCode = BitConverter.ToInt32(dataStream, 8);
        }
    }
}
