/*
 * Writes and reads one character in a fixed field order, using BitConverter in the machine's byte
 * order. GetDataStream and ParseDataStream must list fields in the same order, or every field
 * after a change is misread. The stream is 16 bytes before the name (type id, count, id, name
 * length), then the name bytes, then 44 bytes for eleven 4-byte fields. A name of "Ann" is 3
 * bytes, so the stream is 63 bytes long.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MessageProtocolInterface;

namespace Server.MessageProtocol
{
    /// <summary>
    /// Reply describing one character in a channel: name, position, skins and selected action slot.
    /// CharacterCount is repeated in every message, so each character is sent as its own message.
    /// </summary>
    public class ChannelCharactersResponse : IMessage
    {
        /// <summary>
        /// GetDataStream writes this id as the first four bytes. ParseDataStream never reads it and
        /// starts at offset 4.
        /// </summary>
        public const int TypeId = 100;

        public int CharacterCount;
        public int CharacterId;
        public string Name;
        public float X;
        public float Y;
        public int ChannelId;
        public int SkinEyes;
        public int SkinHead;
        public int SkinHair;
        public int SkinBody;
        public int SkinTorso;
        public int SkinLegs;
        public int SkinFeet;
        public int CharacterActionSelectedSlot;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(CharacterCount));
            tBuffer.AddRange(BitConverter.GetBytes(CharacterId));
            // The string goes as its UTF-8 byte count, then the bytes; a non-ASCII character takes
            // more than one byte.
            byte[] tNameBytes = Encoding.UTF8.GetBytes(Name);
            tBuffer.AddRange(BitConverter.GetBytes(tNameBytes.Length));
            tBuffer.AddRange(tNameBytes);
            tBuffer.AddRange(BitConverter.GetBytes(X));
            tBuffer.AddRange(BitConverter.GetBytes(Y));
            tBuffer.AddRange(BitConverter.GetBytes(ChannelId));
            tBuffer.AddRange(BitConverter.GetBytes(SkinEyes));
            tBuffer.AddRange(BitConverter.GetBytes(SkinHead));
            tBuffer.AddRange(BitConverter.GetBytes(SkinHair));
            tBuffer.AddRange(BitConverter.GetBytes(SkinBody));
            tBuffer.AddRange(BitConverter.GetBytes(SkinTorso));
            tBuffer.AddRange(BitConverter.GetBytes(SkinLegs));
            tBuffer.AddRange(BitConverter.GetBytes(SkinFeet));
            tBuffer.AddRange(BitConverter.GetBytes(CharacterActionSelectedSlot));

            return tBuffer.ToArray();
        }

        public int GetTypeId()
        {
            return TypeId;
        }

        public void ParseDataStream(byte[] dataStream)
        {
            CharacterCount = BitConverter.ToInt32(dataStream, 4);
            CharacterId = BitConverter.ToInt32(dataStream, 8);
            // The length field counts bytes, not characters. If it is larger than the bytes that
            // follow, GetString throws instead of returning a shorter name.
            int tNameLength = BitConverter.ToInt32(dataStream, 12);
            Name = Encoding.UTF8.GetString(dataStream, 16, tNameLength);
            // Every later field is read relative to the end of the string.
            int tOffset = 16 + tNameLength;
            // With "Ann" the offset is 19: X sits at 19, Y at 23 and ChannelId at 27.
            X = BitConverter.ToSingle(dataStream, tOffset);
            Y = BitConverter.ToSingle(dataStream, tOffset + 4);
            ChannelId = BitConverter.ToInt32(dataStream, tOffset + 8);
            SkinEyes = BitConverter.ToInt32(dataStream, tOffset + 12);
            SkinHead = BitConverter.ToInt32(dataStream, tOffset + 16);
            SkinHair = BitConverter.ToInt32(dataStream, tOffset + 20);
            SkinBody = BitConverter.ToInt32(dataStream, tOffset + 24);
            SkinTorso = BitConverter.ToInt32(dataStream, tOffset + 28);
            SkinLegs = BitConverter.ToInt32(dataStream, tOffset + 32);
            SkinFeet = BitConverter.ToInt32(dataStream, tOffset + 36);
            // The slot field ends at tOffset + 44, which is the full length of the stream. For
            // "Ann" that is 59 + 4 = 63.
            CharacterActionSelectedSlot = BitConverter.ToInt32(dataStream, tOffset + 40);
        }
    }
}
