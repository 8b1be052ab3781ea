/*
 * Turns chat, equipment, inventory or plain text content into a window object. Each public entry
 * first formats its content into one string, then hands it to createWindow. createWindow adds
 * "Title" and "Content" children through addText, wires any action buttons, attaches the Window
 * component and registers it with the window manager. Registration is what lets WindowManager find
 * the window by its content type later. Closing or destroying the Window removes it from the
 * manager again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Inventory;
using UI.WindowContent;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// Builds window objects: a "Title" text, a "Content" text and one button per action, each
    /// button named after its label.
    /// </summary>
    public static class WindowFactory
    {
        public static Window CreateWindow(WindowData windowData, ChatContentData data)
        {
            // The skip count is clamped at zero. With 12 messages and PageLimit 5 it is Skip(7),
            // which leaves the last 5. With 3 messages, 3 - 5 = -2 becomes 0, so all 3 are shown,
            // oldest first.
            IEnumerable<string> newestMessages = data.Messages.Skip(Math.Max(0, data.Messages.Count - data.PageLimit));
            // Chat windows have no buttons; createWindow treats the null action list as empty.
            return createWindow(windowData.ContentType, data.Title, string.Join(Environment.NewLine, newestMessages), null);
        }

        public static Window CreateWindow(WindowData windowData, EquipmentContentData data)
        {
            return createWindow(windowData.ContentType, data.Title, getItemLines(data.Equipment), null);
        }

        public static Window CreateWindow(WindowData windowData, InventoryContentData data)
        {
            return createWindow(windowData.ContentType, data.Title, getItemLines(data.Items), null);
        }

        public static Window CreateTextWindow(string title, string text, List<WindowContentActionButtonData> actions)
        {
            return createWindow(WindowContentType.Text, title, text, actions);
        }

        /// <summary>
        /// One line per item: "slug x quantity".
        /// </summary>
        private static string getItemLines(List<Item> items)
        {
            // Only a null Slug falls back to the text ItemHelper.GetSprite gives for the item's
            // id. For example, slug "wood" with quantity 3 gives the line "wood x 3".
            return string.Join(Environment.NewLine, items.Select(i => string.Format("{0} x {1}", i.Slug ?? ItemHelper.GetSprite(i.Id), i.Quantity)));
        }

        private static Window createWindow(WindowContentType contentType, string title, string text, List<WindowContentActionButtonData> actions)
        {
            GameObject windowGameObject = new GameObject("Window");
            addText(windowGameObject, "Title", title);
            addText(windowGameObject, "Content", text);
            // A null list adds no buttons.
            foreach (WindowContentActionButtonData action in actions ?? new List<WindowContentActionButtonData>())
            {
                // Copying the delegate into a local means the listener keeps the Call set at this
                // moment, even if action.Call is changed afterwards.
                System.Action call = action.Call;
                // The child is both named and labelled with action.Text, so two actions with the
                // same label give two children with the same name.
                addText(windowGameObject, action.Text, action.Text).AddComponent<Button>().onClick.AddListener(() => call());
            }

            Window window = windowGameObject.AddComponent<Window>();
            window.ContentType = contentType;
            // Registration happens before the sound is played, so the window already counts as
            // open when this method returns.
            GameManager.WindowManager.AddWindow(window);
            UnityEngine.Object.FindObjectOfType<Audio.AudioManager>()?.Play(Audio.AudioNameConstant.WINDOW_OPEN);
            return window;
        }

        private static GameObject addText(GameObject parent, string name, string text)
        {
            GameObject child = new GameObject(name);
            // Parenting ties each child to the window object, so destroying the window in
            // CloseWindow also removes its texts and buttons.
            child.transform.SetParent(parent.transform);
            child.AddComponent<Text>().text = text;
            return child;
        }
    }
}
