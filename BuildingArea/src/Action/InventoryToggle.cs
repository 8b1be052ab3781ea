using UI;
using UI.WindowContent;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Action
{
    /// <summary>
    /// Opens or closes the inventory window when its input is active.
    /// </summary>
    public class InventoryToggle : IAction
    {
        public bool CanExecute()
        {
            return Game.GameManager.InputController.IsInventoryToggleActive();
        }

        /// <summary>
        /// Ignored while the main menu or chat is shown and in scenes 0 and 1; other open windows
        /// do not block it, so an already open inventory window can still be closed here.
        /// </summary>
        public void Execute(Transform playerTransform, Character.Movement characterMovement)
        {
            if (Game.GameManager.CanvasManager.IsCanvasVisible(Game.CanvasName.MainMenu)
                || Game.GameManager.WindowManager.IsWindowOpen(WindowContentType.Chat)
                || SceneManager.GetActiveScene().buildIndex == 0 || SceneManager.GetActiveScene().buildIndex == 1)
            {
                return;
            }
            Window window;
            if (Game.GameManager.WindowManager.TryGetWindow(WindowContentType.Inventory, out window))
            {
                window.CloseWindow();
                return;
            }
            WindowData windowData = new WindowData();
            windowData.ContentType = WindowContentType.Inventory;
            InventoryContentData data = new InventoryContentData();
            data.Title = Localization.Manager.GetLocalizedValue("inventory");
            data.Items = Game.GameManager.CurrentItemDatabase.Database;
            WindowFactory.CreateWindow(windowData, data);
        }
    }
}
