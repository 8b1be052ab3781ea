namespace Server.MessageProtocol.Data
{
    /// <summary>
    /// What a merchant takes as payment. It travels as its int value.
    /// </summary>
    public enum Currency
    {
        Gold = 0,
        Rubies = 1
    }
}
