namespace Game
{
    /// <summary>
    /// Something the player can use with the interact key while facing it.
    /// </summary>
    public interface Interactable
    {
        void Interact();
    }
}
