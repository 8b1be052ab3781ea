/*
 * Answers where a character stands relative to the building area's lots. The controller is found
 * by object name once and then cached. TryGetCurrentLot does the lookup, and the other two methods
 * build on it.
 */
using UnityEngine;
using MessageProtocolInterface;
using Server.MessageProtocol;
using NetworkManagement;

namespace BuildingArea
{
	/// <summary>
	/// Helper class to retrieve data from gameobjects, both on the building area and in general.
	/// </summary>
	public class BuildingAreaHelper
	{
		protected BuildingAreaController buildingAreaController;

		/// <summary>
		/// Searches for the object named BuildingAreaController on first use only; later calls
		/// reuse the cached component.
		/// </summary>
		public BuildingAreaController GetBuildingAreaController()
		{
			if (this.buildingAreaController == null)
			{
				// Get reference to main BuildingAreaController.
				GameObject gameObject = GameObject.Find("BuildingAreaController");
				this.buildingAreaController = gameObject.GetComponent<BuildingAreaController>();
			}
			return this.buildingAreaController;
		}

		/// <summary>
		/// Returns 1-based coordinates inside the lot containing the point, or (0,0) when none
		/// does. Example: lot X 10 and character x 12 give 12 - 10 + 1 = 3.
		/// </summary>
		public Vector2Int GetCharacterCoordinatesInLot(int characterX, int characterY)
		{
			Vector2Int coordinates = new Vector2Int(0, 0);
			Lot lot;
			if (TryGetCurrentLot(characterX, characterY, out lot))
			{
				coordinates.x = characterX - lot.X + 1;
				coordinates.y = characterY - lot.Y + 1;
			}
			return coordinates;
		}

		public bool IsInCharacterLot(int characterX, int characterY)
		{
			Lot lot;
			if (TryGetCurrentLot(characterX, characterY, out lot))
			{
				return lot.CharacterId == Game.GameManager.CurrentCharacterId;
			}
			return false;
		}

		/// <summary>
		/// Bounds are exclusive on every side: with lot X 10 and Width 5, only x 11 to 14 match.
		/// The first matching lot wins.
		/// </summary>
		public bool TryGetCurrentLot(int characterX, int characterY, out Lot lot)
		{
			lot = new Lot();
			foreach (Lot currentLot in GetBuildingAreaController().GetLotController().GetLots())
			{
				lot = currentLot;
				if (characterX > currentLot.X
					&& characterX < currentLot.X + currentLot.Width
					&& characterY > currentLot.Y
					&& characterY < currentLot.Y + currentLot.Height)
				{
					// player location matches lot

					return true;
				}
			}

			return false;
		}
	}
}
