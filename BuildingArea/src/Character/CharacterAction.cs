/*
 * Data record assigning an item id to a numbered action slot.
 */
namespace Character
{
    public class CharacterAction
    {
        public int Id { get; set; }
        public int Slot { get; set; }
        public int ItemId { get; set; }
    }
}
