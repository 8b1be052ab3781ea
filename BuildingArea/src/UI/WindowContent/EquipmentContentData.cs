using System.Collections.Generic;
using Inventory;

namespace UI.WindowContent
{
    /// <summary>
    /// Content of the equipment window: one line per item.
    /// </summary>
    public class EquipmentContentData
    {
        public string Title { get; set; }
        public List<Item> Equipment { get; set; }
    }
}
