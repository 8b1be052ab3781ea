namespace UI.WindowContent
{
    /// <summary>
    /// What a window shows; the window manager keeps open windows by this type.
    /// </summary>
    public enum WindowContentType
    {
        Text,
        Chat,
        Equipment,
        Inventory
    }
}
