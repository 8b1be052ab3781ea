namespace UI
{
    /// <summary>
    /// One button of a window: its label and what a click calls.
    /// </summary>
    public class WindowContentActionButtonData
    {
        public string Text { get; set; }
        public System.Action Call { get; set; }
    }
}
