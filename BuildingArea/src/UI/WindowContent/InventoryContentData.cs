using System.Collections.Generic;
using Inventory;

namespace UI.WindowContent
{
    /// <summary>
    /// Content of the inventory window: one line per item.
    /// </summary>
    public class InventoryContentData
    {
        public string Title { get; set; }
        public List<Item> Items { get; set; }
    }
}
