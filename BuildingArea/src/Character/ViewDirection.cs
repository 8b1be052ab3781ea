namespace Character
{
    /// <summary>
    /// The direction a character faces; the int values 0 to 4 travel in messages.
    /// </summary>
    public enum ViewDirection
    {
        Unknown,
        Up,
        Down,
        Left,
        Right
    }
}
