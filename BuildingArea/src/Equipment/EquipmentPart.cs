namespace Equipment
{
    /// <summary>
    /// The body parts that equipment covers, each drawn on its own character layer.
    /// </summary>
    public enum EquipmentPart
    {
        Head,
        Body,
        Legs,
        Feet
    }
}
