/*
 * Keeps open windows in a list, in the order they were added. A lookup by content type returns the
 * earliest added match, so if two windows share a type, only the first is found. Removal is by
 * reference, and removing a window that is not listed does nothing. Window calls RemoveWindow both
 * on close and in OnDestroy, and the second call leaves the list unchanged.
 */
using System.Collections.Generic;
using UI.WindowContent;

namespace UI
{
    /// <summary>
    /// Keeps the open windows, looked up by their content type.
    /// </summary>
    public class WindowManager
    {
        private List<Window> windows = new List<Window>();

        public void AddWindow(Window window)
        {
            this.windows.Add(window);
        }

        public void RemoveWindow(Window window)
        {
            this.windows.Remove(window);
        }

        public bool IsAnyWindowOpen()
        {
            return this.windows.Count > 0;
        }

        public bool IsWindowOpen(WindowContentType contentType)
        {
            Window window;
            return this.TryGetWindow(contentType, out window);
        }

        public bool TryGetWindow(WindowContentType contentType, out Window window)
        {
            window = this.windows.Find(w => w.ContentType == contentType);
            return window != null;
        }

        public void CloseAllWindows()
        {
            // The loop goes over a copy, because each CloseWindow calls RemoveWindow and so
            // changes the list while it is being walked.
            foreach (Window window in this.windows.ToArray())
            {
                window.CloseWindow();
            }
        }
    }
}
