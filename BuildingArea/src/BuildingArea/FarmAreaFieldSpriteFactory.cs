/*
 * Maps a field's plant state to a sprite resource name. Grown fields take their name from
 * PlantGrownSprites by plant id, and unmatched cases yield an empty string.
 */
using Server.MessageProtocol;
using System.Collections.Generic;

namespace BuildingArea
{
	public static class FarmAreaFieldSpriteFactory
	{
		/// <summary>
		/// Starts empty; entries map a plant id to the part after field_, so 7 mapped to x yields
		/// field_x.
		/// </summary>
		public static Dictionary<int, string> PlantGrownSprites = new Dictionary<int, string>() { };

		public static string GetSprite(FarmAreaField farmAreaField)
		{
			switch (farmAreaField.PlantType)
			{
				case PlantType.BLANK:
					return "field";
				case PlantType.SEEDS:
					return "field_seeds";
				case PlantType.WATER:
					return "field_water";
				case PlantType.GROWN:
					return getPlantTypeGrownSprite(farmAreaField);
            }
			return string.Empty;
		}

		private static string getPlantTypeGrownSprite(FarmAreaField farmAreaField)
		{
			string plantSpritePart;
			if (PlantGrownSprites.TryGetValue(farmAreaField.PlantId, out plantSpritePart))
			{
				return string.Format("field_{0}", plantSpritePart);
			}

			// Unchanged field sprite will be used to indicate missing plant sprite
			return string.Empty;
        }
	}
}
