namespace Game
{
    /// <summary>
    /// The canvases that CanvasManager shows and hides.
    /// </summary>
    public enum CanvasName
    {
        MainMenu,
        CharacterSelect,
        CharacterDesigner
    }
}
