/*
 * Holds the reply to a session check: a user id, an error code and a session Guid. It converts
 * them to and from a flat byte array whose first four bytes are the type id 115. The error code is
 * cast to an int for writing and back from an int when reading.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MessageProtocolInterface;

namespace Authentication.AuthenticationMessageProtocol
{
    public class UserSessionValidateResponse : IMessage
    {
        public const int TypeId = 115;

        public int UserId;

        public UserSessionValidateResponseError ErrorCode;

        public Guid SessionId;

        public void ParseDataStream(byte[] dataStream)
        {
            UserId = BitConverter.ToInt32(dataStream, 4);
            ErrorCode = (UserSessionValidateResponseError) BitConverter.ToInt32(dataStream, 8);
            // Bytes 12 to 47 hold the Guid as its 36-character text, so the stream must be at
            // least 48 bytes long.
            SessionId = new Guid(new string(Encoding.UTF8.GetChars(dataStream, 12, 36)));
        }
        public byte[] GetDataStream()
        {
            List<byte> tBuffer = new List<byte>();

            tBuffer.AddRange(BitConverter.GetBytes(TypeId));
            tBuffer.AddRange(BitConverter.GetBytes(UserId));
            tBuffer.AddRange(BitConverter.GetBytes((int)ErrorCode));
            tBuffer.AddRange(Encoding.UTF8.GetBytes(SessionId.ToString()));

            return tBuffer.ToArray();
        }

        public int GetTypeId()
        {
            return TypeId;
        }
    }
}
