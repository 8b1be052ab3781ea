namespace Warp
{
	/// <summary>
	/// A warp point of a channel, at a world position.
	/// </summary>
	public class Warp
	{
		public int Id { get; set; }
		public float X { get; set; }
		public float Y { get; set; }
	}
}
