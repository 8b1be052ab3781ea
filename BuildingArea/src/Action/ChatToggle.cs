/*
 * Opens or closes the chat window when the input controller reports the chat toggle; it is one of
 * the actions the controller polls each frame. CanExecute only reads input. Execute runs its
 * guards and then either closes the existing chat window or builds window data for a new one. That
 * data holds a localized title, the current chat message database and a page limit of five, and
 * goes to the window factory.
 */
using UI;
using UI.WindowContent;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Action
{
    public class ChatToggle : IAction
    {
        public bool CanExecute()
        {
            return Game.GameManager.InputController.IsChatToggleActive();
        }

        /// <summary>
        /// Ignored while the main menu is shown, while a window other than the chat is open, and in
        /// scenes 0 and 1; an open chat is closed.
        /// </summary>
        public void Execute(Transform playerTransform, Character.Movement characterMovement)
        {
            if (Game.GameManager.CanvasManager.IsCanvasVisible(Game.CanvasName.MainMenu))
            {
                return;
            }
            // The chat itself is exempt from this check, so an open chat gets past it and reaches
            // the close branch below; the same input therefore both opens and closes the chat.
            if (Game.GameManager.WindowManager.IsAnyWindowOpen() && !Game.GameManager.WindowManager.IsWindowOpen(WindowContentType.Chat))
            {
                return;
            }
            if (SceneManager.GetActiveScene().buildIndex == 0 || SceneManager.GetActiveScene().buildIndex == 1)
            {
                return;
            }
            Window window;
            if (Game.GameManager.WindowManager.TryGetWindow(WindowContentType.Chat, out window))
            {
                window.CloseWindow();
                return;
            }
            WindowData windowData = new WindowData();
            windowData.ContentType = WindowContentType.Chat;
            ChatContentData data = new ChatContentData();
            data.Title = Localization.Manager.GetLocalizedValue("chat");
            data.Messages = Game.GameManager.CurrentChatMessageDatabase.Database;
            data.PageLimit = 5;
            WindowFactory.CreateWindow(windowData, data);
        }
    }
}
