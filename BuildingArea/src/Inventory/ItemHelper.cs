using System;
using System.Collections.Generic;
using BuildingArea;
using UnityEngine;

namespace Inventory
{
    /// <summary>
    /// Item data from Resources/Items.txt, lines "id;slug;kind[;value]": kind "field" sets the field
    /// type in value, "plant" has its grown sprite part in value, "furniture" its folder under
    /// Sprites/Furniture.
    /// </summary>
    public static class ItemHelper
    {
        private static Dictionary<int, string[]> items;

        /// <summary>
        /// Reads the file and gives each plant's grown sprite to FarmAreaFieldSpriteFactory; lines
        /// that do not start with an id are skipped.
        /// </summary>
        public static void Load()
        {
            TextAsset textAsset = Resources.Load<TextAsset>("Items");
            if (textAsset == null)
            {
                return;
            }
            items = new Dictionary<int, string[]>();
            foreach (string line in textAsset.text.Split('\n'))
            {
                string[] parts = line.Trim().Split(';');
                int id;
                if (parts.Length < 3 || !int.TryParse(parts[0], out id))
                {
                    continue;
                }
                // The value is optional; a missing one reads as null.
                Array.Resize(ref parts, Math.Max(parts.Length, 4));
                items[id] = parts;
                if (parts[2] == "plant")
                {
                    FarmAreaFieldSpriteFactory.PlantGrownSprites[id] = parts[3];
                }
            }
        }

        public static string GetSprite(int itemId)
        {
            string[] item;
            return tryGetItem(itemId, out item) ? item[1] : string.Empty;
        }

        /// <summary>
        /// Empty for an item that is not furniture.
        /// </summary>
        public static string GetFurnitureSprite(int itemId)
        {
            string[] item;
            return tryGetItem(itemId, out item) && item[2] == "furniture" ? item[3] : string.Empty;
        }

        public static bool TryGetFarmAreaFieldType(int itemId, out FarmAreaFieldType farmAreaFieldType)
        {
            farmAreaFieldType = FarmAreaFieldType.BLANK;
            string[] item;
            return tryGetItem(itemId, out item) && item[2] == "field" && Enum.TryParse(item[3], out farmAreaFieldType);
        }

        private static bool tryGetItem(int itemId, out string[] item)
        {
            if (items == null)
            {
                Load();
            }
            item = null;
            return items != null && items.TryGetValue(itemId, out item);
        }
    }
}
