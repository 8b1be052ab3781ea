using System;
using System.Collections.Generic;
using MessageProtocolInterface;

namespace Server.MessageProtocol
{
    /// <summary>
    /// Reply describing one slot of the character's action bar. ActionCount is repeated in every
    /// message, so each slot is sent as its own message.
    /// </summary>
    public class CharacterActionsResponse : IMessage
    {
        public const int TypeId = 27;

        public int ActionCount;
        public int ActionId;
        public int Slot;
        public int ItemId;

        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(ActionCount));
            tBuffer.AddRange(BitConverter.GetBytes(ActionId));
            tBuffer.AddRange(BitConverter.GetBytes(Slot));
            tBuffer.AddRange(BitConverter.GetBytes(ItemId));

            return tBuffer.ToArray();
        }

        public int GetTypeId()
        {
            return TypeId;
        }

        public void ParseDataStream(byte[] dataStream)
        {
            ActionCount = BitConverter.ToInt32(dataStream, 4);
            ActionId = BitConverter.ToInt32(dataStream, 8);
            Slot = BitConverter.ToInt32(dataStream, 12);
            ItemId = BitConverter.ToInt32(dataStream, 16);
        }
    }
}
