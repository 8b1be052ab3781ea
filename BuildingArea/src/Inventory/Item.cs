namespace Inventory
{
    /// <summary>
    /// An item and how many of it the character has; Id 0 is the empty item.
    /// </summary>
    public class Item
    {
        public int Id { get; set; }
        public int Quantity { get; set; }
        public string Slug { get; set; }
    }
}
