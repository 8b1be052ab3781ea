namespace MessageProtocolInterface
{
    /// <summary>
    /// A message that travels as bytes: the 4-byte type id first, then its fields.
    /// </summary>
    public interface IMessage
    {
        byte[] GetDataStream();

        void ParseDataStream(byte[] dataStream);

        int GetTypeId();
    }
}
