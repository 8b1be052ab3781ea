namespace Audio
{
    /// <summary>
    /// Kind of a sound; SetSfxVolume changes only Sfx sounds.
    /// </summary>
    public enum SoundType
    {
        Sfx,
        Music
    }
}
