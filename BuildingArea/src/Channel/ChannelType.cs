namespace Channel
{
	/// <summary>
	/// Kind of a channel, as ChannelDataResponse.ChannelTypeId carries it.
	/// </summary>
	public enum ChannelType
	{
		BuildingArea = 1,
		House = 2
	}
}
