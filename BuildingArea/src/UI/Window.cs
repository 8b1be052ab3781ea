using Game;
using UI.WindowContent;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// An open window; it leaves the window manager when closed or destroyed with its scene.
    /// </summary>
    public class Window : MonoBehaviour
    {
        public WindowContentType ContentType;

        public void CloseWindow()
        {
            GameManager.WindowManager.RemoveWindow(this);
            Destroy(this.gameObject);
            FindObjectOfType<Audio.AudioManager>()?.Play(Audio.AudioNameConstant.WINDOW_CLOSE);
        }

        private void OnDestroy()
        {
            GameManager.WindowManager.RemoveWindow(this);
        }
    }
}
