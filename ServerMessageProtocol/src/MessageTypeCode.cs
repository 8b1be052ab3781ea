namespace Server
{
    /// <summary>
    /// Type ids of the messages that callers await by number.
    /// </summary>
    public static class MessageTypeCode
    {
        public const int HouseDataResponse = 51;
        public const int HouseItemsResponse = 53;
    }
}
