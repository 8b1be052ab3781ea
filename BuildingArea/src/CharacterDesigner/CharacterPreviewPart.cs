using UnityEngine;

namespace CharacterDesigner
{
    /// <summary>
    /// One layer of the preview figure; a skin number is the name of its sprite sheet.
    /// </summary>
    public class CharacterPreviewPart : MonoBehaviour
    {
        public void SetSkin(int skin)
        {
            this.GetComponent<Character.ReSkinAnimation>().SpriteSheetName = skin.ToString();
        }
    }
}
