using System;
using System.Collections.Generic;
using Inventory;

namespace Game
{
    /// <summary>
    /// The character's items as the server last sent them.
    /// </summary>
    public class ItemDatabase
    {
        public List<Item> Database { get; private set; } = new List<Item>();

        public event EventHandler OnUpdateDatabase;

        /// <summary>
        /// Gives 0 for an item the character does not have.
        /// </summary>
        public int GetQuantity(int itemId)
        {
            Item item = this.Database.Find(i => i.Id == itemId);
            return item == null ? 0 : item.Quantity;
        }

        public void SetItems(List<Item> items)
        {
            this.Database = items;
            this.OnUpdateDatabase?.Invoke(this, EventArgs.Empty);
        }
    }
}
