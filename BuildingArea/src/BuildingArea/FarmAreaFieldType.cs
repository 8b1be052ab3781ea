namespace BuildingArea
{
	/// <summary>
	/// What using an item does to a field: create it, sow it or water it.
	/// </summary>
	public enum FarmAreaFieldType
	{
		BLANK,
		SEEDS,
		WATER
	}
}
