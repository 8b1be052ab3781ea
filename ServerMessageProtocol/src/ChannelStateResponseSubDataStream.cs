/*
 * Plain holder for one character's id, X and Y position and view direction.
 */
namespace Server.MessageProtocol
{
    public class ChannelStateResponseSubDataStream
    {
        public int CharacterId { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public int ViewDirection;
    }
}
