/*
 * Makes a grown field harvestable. When the player interacts while standing in their own lot, the
 * field object is removed locally, the harvest is sent to the server and a loot sound plays.
 */
using Character;
using Game;
using NetworkManagement;
using Server.MessageProtocol;
using UnityEngine;

namespace BuildingArea
{
	public class Crop : MonoBehaviour, Interactable
	{
		private BuildingAreaHelper buildingAreaHelper = new BuildingAreaHelper();
		private FarmAreaFieldData farmAreaFieldContainer;

		void Start()
		{
			this.farmAreaFieldContainer = this.GetComponent<FarmAreaFieldData>();
		}

		/// <summary>
		/// The player position comes from the Movement component under the object named Player;
		/// outside the character's own lot, interaction does nothing.
		/// </summary>
		public void Interact()
		{
			Vector2Int playerPosition = MovementHelper.GetIntPosition(GameObject.Find("Player").GetComponentInChildren<Movement>());
			if (this.buildingAreaHelper.IsInCharacterLot(playerPosition.x, playerPosition.y))
			{
				Execute();

				// Communicate the harvest to the server.
				FarmAreaFieldCropRequest cropMessage = new FarmAreaFieldCropRequest()
				{
					FarmAreaX = farmAreaFieldContainer.FarmAreaField.X,
					FarmAreaY = farmAreaFieldContainer.FarmAreaField.Y
				};

				NetworkManagement.NetworkManagement.UdpSocket.Send(cropMessage);
				GameObject.FindObjectOfType<Audio.AudioManager>().Play(Audio.AudioNameConstant.LOOT);
			}
		}

		/// <summary>
		/// Removes the field through the area's FarmAreaFieldController, which also clears its
		/// set-manager entries, then unregisters it globally.
		/// </summary>
		public void Execute()
		{
			FarmAreaFieldData fieldData = this.GetComponent<FarmAreaFieldData>();
			GameObject.Find("BuildingAreaController").GetComponent<FarmAreaFieldController>().DestroyFarmField(fieldData.FarmAreaField.LotId, fieldData.FarmAreaField.X, fieldData.FarmAreaField.Y);
			Game.InteractableObjectManager.RemoveInteractableObject(this.gameObject);
		}
	}
}
