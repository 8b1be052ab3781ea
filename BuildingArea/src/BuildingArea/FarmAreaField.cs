/*
 * One farm cell, addressed by lot id and lot-relative x and y, with its plant; only GROWN fields
 * count as interactable.
 */
namespace BuildingArea
{
	public class FarmAreaField
	{
		public int LotId { get; set; }

		public int X { get; set; }

		public int Y { get; set; }

		public int PlantId { get; set; }

		public PlantType PlantType { get; set; }

		public bool IsInteractable
		{
			get
			{
				return this.PlantType == PlantType.GROWN;
			}
		}
	}
}
