/*
 * Opens or closes the equipment window when the input controller reports the equipment toggle; it
 * is one of the actions polled each frame. If an equipment window already exists it is closed.
 * Otherwise a new one is built with a localized title and the current item database and handed to
 * the window factory.
 */
using UI;
using UI.WindowContent;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Action
{
    public class EquipmentToggle : IAction
    {
        public bool CanExecute()
        {
            return Game.GameManager.InputController.IsCharacterEquipmentToggleActive();
        }

        public void Execute(Transform playerTransform, Character.Movement characterMovement)
        {
            if (Game.GameManager.CanvasManager.IsCanvasVisible(Game.CanvasName.MainMenu))
            {
                return;
            }
            // Unlike the chat toggle, only an open chat blocks this action, so the equipment
            // window can open while other windows are shown.
            if (Game.GameManager.WindowManager.IsWindowOpen(WindowContentType.Chat))
            {
                return;
            }
            if (SceneManager.GetActiveScene().buildIndex == 0 || SceneManager.GetActiveScene().buildIndex == 1)
            {
                return;
            }
            Window window;
            if (Game.GameManager.WindowManager.TryGetWindow(WindowContentType.Equipment, out window))
            {
                window.CloseWindow();
                return;
            }
            WindowData windowData = new WindowData();
            windowData.ContentType = WindowContentType.Equipment;
            EquipmentContentData data = new EquipmentContentData();
            data.Title = Localization.Manager.GetLocalizedValue("equipment");
            data.Equipment = Game.GameManager.CurrentItemDatabase.Database;
            WindowFactory.CreateWindow(windowData, data);
        }
    }
}
