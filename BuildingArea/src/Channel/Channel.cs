/*
 * Data record linking a channel id and its type to a reference id.
 */
namespace Channel
{
    public class Channel
    {
        public int Id { get; set; }
        public int ChannelTypeId { get; set; }
        public ChannelType ChannelType { get; set; }
        public int ReferenceId { get; set; }
    }
}
