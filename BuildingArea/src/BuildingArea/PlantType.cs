namespace BuildingArea
{
	/// <summary>
	/// State of a field; the int values 0 to 3 match the protocol's plant type.
	/// </summary>
	public enum PlantType
	{
		BLANK,
		SEEDS,
		WATER,
		GROWN
	}
}
