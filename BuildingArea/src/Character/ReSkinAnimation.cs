/*
 * Swaps the sprites an Animator shows for the matching frames from a different sheet. Setting
 * SpriteSheetName loads every sprite under Resources at spriteFolder/name, for example
 * "Characters/3". Each LateUpdate, after animation has set this frame's sprite, every child
 * SpriteRenderer's sprite name is mapped to a frame index. That sprite is then replaced with the
 * one at the same index in the loaded sheet.
 */
using UnityEngine;

namespace Character
{
    public class ReSkinAnimation : MonoBehaviour
    {
        public string spriteFolder = "Characters";

        private string spriteSheetName;

        public string SpriteSheetName
        {
            get
            {
                return spriteSheetName;
            }
            set
            {
                spriteSheetName = value;
                LoadSprite();
            }
        }

        private Sprite[] currentSprite;

        private int SpriteNameToIndex(string spriteName)
        {
            // Direction and frame names map to 0 through 11 in down, left, right, up order. Any
            // other name falls back to 0.
            switch(spriteName)
            {
                case "down_1":
                    return 0;
                case "down_2":
                    return 1;
                case "down_3":
                    return 2;
                case "left_1":
                    return 3;
                case "left_2":
                    return 4;
                case "left_3":
                    return 5;
                case "right_1":
                    return 6;
                case "right_2":
                    return 7;
                case "right_3":
                    return 8;
                case "up_1":
                    return 9;
                case "up_2":
                    return 10;
                case "up_3":
                    return 11;
            }
            return 0;
        }

        private void LoadSprite()
        {
            currentSprite = Resources.LoadAll<Sprite>(string.Format("{0}/{1}", spriteFolder, spriteSheetName));
        }

        void LateUpdate()
        {
            // With no sheet loaded yet, there is nothing to swap.
            if (currentSprite == null)
            {
                return;
            }

            var spriteRenderers = GetComponentsInChildren<SpriteRenderer>();

            foreach (var spriteRenderer in spriteRenderers)
            {
                int spriteIndex = SpriteNameToIndex(spriteRenderer.sprite.name);

                // A sheet shorter than the index, or an empty load, leaves the animated sprite in
                // place.
                if (spriteIndex < currentSprite.Length)
                {
                    Sprite newSprite = currentSprite[spriteIndex];
                    if (newSprite)
                    {
                        spriteRenderer.sprite = newSprite;
                    }
                }
            }
        }
    }
}
