using System;
using System.Collections.Generic;
using System.Text;
using MessageProtocolInterface;

namespace Server.MessageProtocol
{
    /// <summary>
    /// Request to create a character with a name and the chosen body, hair and eyes skins. The name
    /// travels as its UTF-8 byte count followed by the bytes.
    /// </summary>
    public class CharacterCreateRequest : IMessage
    {
        public const int TypeId = 23;

        public string CharacterName;
        public int CharacterBody;
        public int CharacterHair;
        public int CharacterEyes;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            // The string goes as its UTF-8 byte count, then the bytes; a non-ASCII character takes
            // more than one byte.
            byte[] tCharacterNameBytes = Encoding.UTF8.GetBytes(CharacterName);
            tBuffer.AddRange(BitConverter.GetBytes(tCharacterNameBytes.Length));
            tBuffer.AddRange(tCharacterNameBytes);
            tBuffer.AddRange(BitConverter.GetBytes(CharacterBody));
            tBuffer.AddRange(BitConverter.GetBytes(CharacterHair));
            tBuffer.AddRange(BitConverter.GetBytes(CharacterEyes));

            return tBuffer.ToArray();
        }

        public int GetTypeId()
        {
            return TypeId;
        }

        public void ParseDataStream(byte[] dataStream)
        {
            int tCharacterNameLength = BitConverter.ToInt32(dataStream, 4);
            CharacterName = Encoding.UTF8.GetString(dataStream, 8, tCharacterNameLength);
            // Every later field is read relative to the end of the string.
            int tOffset = 8 + tCharacterNameLength;
            CharacterBody = BitConverter.ToInt32(dataStream, tOffset);
            CharacterHair = BitConverter.ToInt32(dataStream, tOffset + 4);
            CharacterEyes = BitConverter.ToInt32(dataStream, tOffset + 8);
        }
    }
}
