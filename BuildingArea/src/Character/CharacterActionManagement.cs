/*
 * Tracks which item is chosen from the character's action slots and keeps that item's quantity
 * current. Actions maps slot numbers to actions. Selecting a slot builds a new Item from that
 * slot's item id, reads its quantity and sprite from shared game services, and raises
 * OnUpdateSelectedItem. When the item database reports a change, the selected item's quantity is
 * read again. SelectedItem is never left null, because clearing it puts in a placeholder with id
 * 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Inventory;

namespace Character
{
    public class CharacterActionManagement
    {
        public Dictionary<int, CharacterAction> Actions { get; set; } = new Dictionary<int, CharacterAction>();
        public Item SelectedItem;

        public CharacterActionManagement()
        {
            RemoveSelectedItem();

            GameManager.CurrentItemDatabase.OnUpdateDatabase += CurrentItemDatabase_OnUpdateDatabase;
        }

        private void CurrentItemDatabase_OnUpdateDatabase(object sender, EventArgs e)
        {
            // Id 0 marks the placeholder, which has no database quantity to refresh.
            if (SelectedItem.Id > 0)
            {
                SelectedItem.Quantity = GameManager.CurrentItemDatabase.GetQuantity(SelectedItem.Id);
            }
        }

        public void SetFirstActionAsSelectedItem()
        {
            if (Actions.Count > 0)
            {
                SetSelectedItem(Actions.First().Key);
                return;
            }
            RemoveSelectedItem();
        }

        public void SetSelectedItem(int slot)
        {
            // Clearing first means an unknown slot leaves the placeholder selected. When the slot
            // is found, the update event fires twice, once here and once below.
            RemoveSelectedItem();

            if (Actions.TryGetValue(slot, out var action))
            {
                SelectedItem = new Item
                {
                    Id = action.ItemId,
                    Quantity = GameManager.CurrentItemDatabase.GetQuantity(action.ItemId),
                    Slug = ItemHelper.GetSprite(action.ItemId) 
                };
                OnUpdateSelectedItem?.Invoke(this, null);
            }
        }

        public void RemoveSelectedItem()
        {
            SelectedItem = new Item
            {
                Id = 0,
                Quantity = 1,
                Slug = null
            };
            OnUpdateSelectedItem?.Invoke(this, null);
        }

        public delegate void SelectedItemUpdateHandler(object sender, EventArgs e);
        public event SelectedItemUpdateHandler OnUpdateSelectedItem;
    }
}
