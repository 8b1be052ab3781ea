using UnityEngine;

namespace CharacterDesigner
{
    /// <summary>
    /// The designer's preview figure; each layer carries a CharacterPreviewPart.
    /// </summary>
    public class CharacterPreview : MonoBehaviour
    {
        public GameObject Body;
        public GameObject Hair;
        public GameObject Eyes;
    }
}
