/*
 * Drives the client side of one building area. Start sends a data request for the current
 * channel's area, and SetBuildingArea then places fences on every closed side. The house methods
 * keep a list of House records in step with the house objects placed on lots. Houses are also
 * written into each lot's own Houses list, so lot data and scene agree. Interactable objects
 * registered here are unregistered from the global manager when the controller is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using Server.MessageProtocol;
using NetworkManagement;
using MessageProtocolInterface;

namespace BuildingArea
{
	public class BuildingAreaController : MonoBehaviour
	{
		/// <summary>
		/// House records of the area; BuildHouses places an object for each one whose lot exists,
		/// while AddHouse only records.
		/// </summary>
		private List<House> houses = new List<House>();
		/// <summary>
		/// Every house object placed by BuildHouse, so BuildHouses and RemoveHouse can destroy
		/// them; the lot object is also their parent.
		/// </summary>
		private List<GameObject> houseGameObjects = new List<GameObject>();
		private BuildingArea buildingArea = new BuildingArea();
		/// <summary>
		/// Objects added to the global interactable manager on this area's behalf, such as grown
		/// fields; OnDestroy unregisters them.
		/// </summary>
		private List<GameObject> localInteractableObjects = new List<GameObject>();
		/// <summary>
		/// Must carry a HouseData component, which BuildHouse fills in.
		/// </summary>
		public GameObject HousePrefab;

		public void AddInteractableObject(GameObject interactableObject)
		{
			localInteractableObjects.Add(interactableObject);
		}

		public void RemoveInteractableObject(GameObject interactableObject)
		{
			localInteractableObjects.Remove(interactableObject);
		}

		public LotController GetLotController()
		{
			return this.GetComponent<LotController>();
		}

		public FarmAreaFieldController GetFarmAreaFieldController()
		{
			return this.GetComponent<FarmAreaFieldController>();
		}

		void Start()
		{
			//request data
			BuildingAreaDataRequest buildingAreaDataRequest = new BuildingAreaDataRequest();
			// The area is identified by the current channel's reference id, not by its channel id.
			buildingAreaDataRequest.BuildingAreaId = Game.GameManager.CurrentChannel.ReferenceId;

			// create awaited response with
			// expectedCount 1, so the response message is passed on once 1 msg was received
			NetworkManagement.MessageManager.AddAwatedResponse(BuildingAreaDataResponse.TypeId);
			NetworkManagement.MessageManager.SetAwatedResponseExpectedCount(BuildingAreaDataResponse.TypeId, 1);
			NetworkManagement.NetworkManagement.UdpSocket.Send(buildingAreaDataRequest);
		}

		public void SetBuildingArea(BuildingArea buildingArea)
		{
			this.buildingArea = buildingArea;
			SetupGates();
		}

		/// <summary>
		/// Each closed side gets fence pieces through the LotController at fixed world positions:
		/// north and south get two pieces 0.32 apart on one row, east and west five pieces over two
		/// columns. Open sides get nothing.
		/// </summary>
		private void SetupGates()
		{
			if (!this.buildingArea.NorthOpen)
			{
				GetLotController().CreateFence(14.4f, -5.34f, Fence.SpriteNameBottomLeft, Fence.CollisionSizeVertical);
				GetLotController().CreateFence(14.72f, -5.34f, Fence.SpriteNameBottomRight, Fence.CollisionSizeVertical);
			}
			if (!this.buildingArea.EastOpen)
			{
				GetLotController().CreateFence(24.0f, -14.08f, Fence.SpriteNameBottomRight, Fence.CollisionSizeVertical);
				GetLotController().CreateFence(23.68f, -14.08f, Fence.SpriteNameTopLeft, Fence.CollisionSizeVertical);
				GetLotController().CreateFence(23.68f, -14.4f, Fence.SpriteNameVertical, Fence.CollisionSizeVertical);
				GetLotController().CreateFence(23.68f, -14.72f, Fence.SpriteNameBottomLeft, Fence.CollisionSizeVertical);
				GetLotController().CreateFence(24.0f, -14.72f, Fence.SpriteNameBottomRight, Fence.CollisionSizeVertical);
			}
			if (!this.buildingArea.SouthOpen)
			{
				GetLotController().CreateFence(14.4f, -24f, Fence.SpriteNameBottomLeft, Fence.CollisionSizeVertical);
				GetLotController().CreateFence(14.72f, -24f, Fence.SpriteNameBottomRight, Fence.CollisionSizeVertical);
			}
			if (!this.buildingArea.WestOpen)
			{
				GetLotController().CreateFence(4.68f, -14.08f, Fence.SpriteNameBottomLeft, Fence.CollisionSizeVertical);
				GetLotController().CreateFence(5f, -14.08f, Fence.SpriteNameTopRight, Fence.CollisionSizeVertical);
				GetLotController().CreateFence(5f, -14.4f, Fence.SpriteNameVertical, Fence.CollisionSizeVertical);
				GetLotController().CreateFence(5f, -14.72f, Fence.SpriteNameBottomRight, Fence.CollisionSizeVertical);
				GetLotController().CreateFence(4.68f, -14.72f, Fence.SpriteNameBottomLeft, Fence.CollisionSizeVertical);
			}
		}

		/// <summary>
		/// Keeps the given list itself, not a copy; call BuildHouses afterwards to place objects
		/// for it.
		/// </summary>
		public void SetHouses(List<House> houses)
		{
			this.houses = houses;
		}

		/// <summary>
		/// Rebuilds from scratch: destroying first means a repeat call leaves one object per house
		/// rather than stacking them.
		/// </summary>
		public void BuildHouses()
		{
			// destroy old house gameobjects
			foreach (GameObject houseGameObject in this.houseGameObjects)
			{
				Destroy(houseGameObject);
			}
			this.houseGameObjects.Clear();

			foreach (House house in houses)
			{
				BuildHouse(house);
			}
		}

		/// <summary>
		/// Only records the house; no object appears until BuildHouse or BuildHouses runs.
		/// </summary>
		public void AddHouse(House house)
		{
			this.houses.Add(house);
		}

		/// <summary>
		/// Houses whose lot has no object yet are skipped silently. A house of the same id already in
		/// lot.Houses is replaced, so rebuilding adds no duplicate.
		/// </summary>
		public void BuildHouse(House house)
		{
			GameObject lotGameObject;
			if (GetLotController().TryGetLotArea(house.LotId, out lotGameObject))
			{
				Lot lot = lotGameObject.GetComponent<LotData>().Lot;
				lot.Houses.RemoveAll(h => h.Id == house.Id);
				lot.Houses.Add(house);

				// Positions use 0.32 per cell, with y negated so rows go downward, plus fixed
				// offsets. Example: house (1,1) on lot (10,10) gives x = 0 + 3.2 + 1.28 = 4.48 and
				// y = 0 - 3.2 - 0.64 = -3.84.
				float lotGameObjectX = (house.X - 1) * 0.32f + lot.X * 0.32f + 1.28f;
				float lotGameObjectY = (((house.Y - 1) * -1) * 0.32f - lot.Y * 0.32f) - 0.64f;

				// instantiate prefab
				GameObject gameObject = GameObject.Instantiate(HousePrefab);
				// position of new house prefab
				gameObject.transform.position = new Vector3(lotGameObjectX, lotGameObjectY, 0);

				// set created gameObject parent to the lot gameobject, so it gets destroyed along with it
				gameObject.transform.SetParent(lotGameObject.transform);
				// set values on prefab
				gameObject.GetComponent<HouseData>().House = house;

				// add gameobject to list, so we can destroy it and avoid loading the house multiple times
				this.houseGameObjects.Add(gameObject);
			}
		}



		/// <summary>
		/// Takes the house out of its lot's Houses list, destroys its objects and drops the record;
		/// an unknown id does nothing.
		/// </summary>
		public void RemoveHouse(int houseId)
		{
			House houseToRemove = houses.Find(h => h.Id == houseId);
			if (houseToRemove != null)
			{
				GetLotController().GetLots().Find(x => x.Id == houseToRemove.LotId).Houses.Remove(houseToRemove);

				// Matches are collected and taken out of houseGameObjects after the loop, since
				// removing from a list inside its own foreach throws.
				List<GameObject> gameObjectsToRemove = new List<GameObject>();
				foreach (GameObject gameObject in this.houseGameObjects)
				{
					if (gameObject.GetComponent<HouseData>().House.Id == houseToRemove.Id)
					{
						gameObjectsToRemove.Add(gameObject);
						Destroy(gameObject);
					}
				}

				foreach (GameObject gameObjectToRemove in gameObjectsToRemove)
				{
					this.houseGameObjects.Remove(gameObjectToRemove);
				}

				this.houses.Remove(houseToRemove);
			}
		}

		/// <summary>
		/// Returns the live list, so changes made by the caller change this controller's state.
		/// </summary>
		public List<House> GetHouses()
		{
			return this.houses;
		}

		/// <summary>
		/// Unregisters each object added via AddInteractableObject, so the global manager keeps no
		/// destroyed objects.
		/// </summary>
		private void OnDestroy()
		{
			foreach (GameObject gameObject in localInteractableObjects)
			{
				Game.InteractableObjectManager.RemoveInteractableObject(gameObject);
			}
			localInteractableObjects.Clear();
		}
	}
}
