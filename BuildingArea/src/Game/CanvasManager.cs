/*
 * ShowCanvas and HideCanvas both go through setCanvasActive, which maps the enum to one of the
 * three inspector-assigned GameObjects via getCanvas and toggles it. IsCanvasVisible maps the enum
 * the same way and reads that object's own active flag.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Shows and hides the canvas objects that the scene assigns; a canvas not assigned counts as
    /// hidden.
    /// </summary>
    public class CanvasManager : MonoBehaviour
    {
        public GameObject MainMenu;
        public GameObject CharacterSelect;
        public GameObject CharacterDesigner;

        public void ShowCanvas(CanvasName canvasName)
        {
            this.setCanvasActive(canvasName, true);
        }

        public void HideCanvas(CanvasName canvasName)
        {
            this.setCanvasActive(canvasName, false);
        }

        public bool IsCanvasVisible(CanvasName canvasName)
        {
            GameObject canvas = this.getCanvas(canvasName);
            // activeSelf is the object's own flag, so a canvas under an inactive parent still
            // reports visible here.
            return canvas != null && canvas.activeSelf;
        }

        private void setCanvasActive(CanvasName canvasName, bool active)
        {
            GameObject canvas = this.getCanvas(canvasName);
            // An unassigned canvas is skipped without error, so showing or hiding it does nothing.
            if (canvas != null)
            {
                canvas.SetActive(active);
            }
        }

        private GameObject getCanvas(CanvasName canvasName)
        {
            switch (canvasName)
            {
                case CanvasName.MainMenu:
                    return this.MainMenu;
                case CanvasName.CharacterSelect:
                    return this.CharacterSelect;
                // Every value other than MainMenu and CharacterSelect, including an out-of-range
                // cast, resolves to CharacterDesigner.
                default:
                    return this.CharacterDesigner;
            }
        }
    }
}
