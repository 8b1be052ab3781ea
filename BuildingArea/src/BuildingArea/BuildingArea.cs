/*
 * Holds one building area's id and which of its four sides are open.
 */
namespace BuildingArea
{
	public class BuildingArea
	{
		public int Id { get; set; }

		public bool NorthOpen { get; set; }

		public bool EastOpen { get; set; }

		public bool SouthOpen { get; set; }

		public bool WestOpen { get; set; }
	}
}
