/*
 * Character record that adds identity, owner, position, channel, axis input and the selected
 * action slot to the inherited skin indices.
 */
namespace Character
{
    public class Data : SkinData
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public string Name { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public int ChannelId { get; set; }
        public int HorizontalAxisInput;
        public int VerticalAxisInput;
        public int CharacterActionSelectedSlot { get; set; }
    }
}
