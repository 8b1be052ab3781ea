using UI.WindowContent;

namespace UI
{
    /// <summary>
    /// Settings of a window to create.
    /// </summary>
    public class WindowData
    {
        public WindowContentType ContentType { get; set; }
    }
}
