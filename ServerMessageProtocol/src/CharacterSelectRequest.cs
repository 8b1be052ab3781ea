using System;
using System.Collections.Generic;
using MessageProtocolInterface;

namespace Server.MessageProtocol
{
    /// <summary>
    /// Request to play as a character. The stream is 8 bytes: the type id followed by CharacterId.
    /// </summary>
    public class CharacterSelectRequest : IMessage
    {
        public const int TypeId = 25;

        public int CharacterId;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(CharacterId));

            return tBuffer.ToArray();
        }

        public int GetTypeId()
        {
            return TypeId;
        }

        public void ParseDataStream(byte[] dataStream)
        {
            CharacterId = BitConverter.ToInt32(dataStream, 4);
        }
    }
}
