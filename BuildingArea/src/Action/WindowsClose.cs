using Game;
using UnityEngine;

namespace Action
{
    /// <summary>
    /// Closes every open window when its input is active.
    /// </summary>
    public class WindowsClose : IAction
    {
        public bool CanExecute()
        {
            return GameManager.InputController.IsWindowsCloseActive();
        }

        public void Execute(Transform playerTransform, Character.Movement characterMovement)
        {
            if (GameManager.WindowManager.IsAnyWindowOpen())
            {
                GameManager.WindowManager.CloseAllWindows();
            }
        }
    }
}
