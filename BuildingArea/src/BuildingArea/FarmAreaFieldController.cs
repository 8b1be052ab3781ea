/*
 * Builds and updates the objects for farm fields on lots. BuildFarmAreaField turns lot-relative
 * cell coordinates into a world position, creates the object under the lot and marks the cell as
 * BLANK in FarmAreaFieldSetManager. UpdateFarmField swaps sprites to match a field's plant state
 * and adds or removes the Crop component. Objects are keyed by lot id and coordinates, and that
 * key links creating, updating and DestroyFarmField.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BuildingArea
{
	public class FarmAreaFieldController : MonoBehaviour
	{
		/// <summary>
		/// Keys have the form lotId_x_y; for example, lot 4 and cell (2,3) give 4_2_3.
		/// </summary>
		private Dictionary<string, GameObject> farmAreaFieldGameObjects = new Dictionary<string, GameObject>();

		/// <summary>
		/// Tracks which cells are set; BuildFarmAreaField and DestroyFarmField keep it in step with
		/// farmAreaFieldGameObjects.
		/// </summary>
		public FarmAreaFieldSetManager FarmAreaFieldSetManager = new FarmAreaFieldSetManager();

		float farmAreaFieldSize = 0.32f;

		public BuildingAreaController GetBuildingAreaController()
		{
			return this.GetComponent<BuildingAreaController>();
		}

		public LotController GetLotController()
		{
			return this.GetComponent<LotController>();
		}

		/// <summary>
		/// Lots without an object are skipped. Example: cell (3,1) on lot (10,10) gives x = 2 *
		/// 0.32 + 3.2 = 3.84 and y = 0 - 3.2 = -3.2; unlike houses, no extra offset is added.
		/// </summary>
		public void BuildFarmAreaField(FarmAreaField farmAreaField)
		{
			GameObject lotAreaGameObject;
			if (this.GetLotController().TryGetLotArea(farmAreaField.LotId, out lotAreaGameObject))
			{
				Lot lot = lotAreaGameObject.GetComponent<LotData>().Lot;
				float farmFieldGameObjectX = (farmAreaField.X - 1) * farmAreaFieldSize + lot.X * farmAreaFieldSize;
				float farmFieldGameObjectY = (((farmAreaField.Y - 1) * -1) * farmAreaFieldSize - lot.Y * farmAreaFieldSize);

				CreateFarmField(farmFieldGameObjectX, farmFieldGameObjectY, farmAreaField, lotAreaGameObject);
				this.FarmAreaFieldSetManager.AddSetFarmField(farmAreaField.LotId, farmAreaField.X, farmAreaField.Y, FarmAreaFieldType.BLANK);
			}
		}

		private string getFarmAreaFieldGameObjectIdentifier(FarmAreaField farmAreaField)
		{
            return getFarmAreaFieldGameObjectIdentifier(farmAreaField.LotId, farmAreaField.X, farmAreaField.Y);
        }

		private string getFarmAreaFieldGameObjectIdentifier(int lotId, int x, int y)
		{
			return string.Format("{0}_{1}_{2}", lotId, x, y);
        }

		/// <summary>
		/// Returns false and changes nothing when no object exists for the key; otherwise every
		/// set-manager entry for the cell is cleared too.
		/// </summary>
		public bool DestroyFarmField(int lotId, int x, int y)
		{
			GameObject farmAreaFieldGameObject;
			if (this.farmAreaFieldGameObjects.TryGetValue(getFarmAreaFieldGameObjectIdentifier(lotId, x, y), out farmAreaFieldGameObject))
			{
				this.FarmAreaFieldSetManager.RemoveSetFarmField(lotId, x, y);

				GameObject.Destroy(farmAreaFieldGameObject);
				this.farmAreaFieldGameObjects.Remove(getFarmAreaFieldGameObjectIdentifier(lotId, x, y));
				return true;
			}
			return false;
		}

		public bool TryGetFarmAreaFieldGameObject(int lotId, int x, int y, out GameObject farmAreaFieldGameObject)
		{
            if(this.farmAreaFieldGameObjects.TryGetValue(getFarmAreaFieldGameObjectIdentifier(lotId, x, y), out farmAreaFieldGameObject))
			{
				return true;
			}
			return false;
		}

		public void UpdateFarmField(FarmAreaField farmAreaField)
		{
			GameObject farmAreaFieldGameObject;
			if (this.TryGetFarmAreaFieldGameObject(farmAreaField.LotId, farmAreaField.X, farmAreaField.Y, out farmAreaFieldGameObject))
			{
				// One loaded sprite means a single-part look, so the top part and the bottom's
				// capsule collider are destroyed. Two sprites fill top and bottom. Any other count
				// leaves the sprites as they were.
				string sprite = FarmAreaFieldSpriteFactory.GetSprite(farmAreaField);
				Sprite[] sprites = Resources.LoadAll<Sprite>(string.Format("Sprites/{0}", sprite));
				if (sprites.Length == 1)
				{
					GameObject.Destroy(farmAreaFieldGameObject.GetComponent<FarmAreaFieldData>().FieldTop);
					GameObject.Destroy(farmAreaFieldGameObject.GetComponent<FarmAreaFieldData>().FieldBottom.GetComponent<CapsuleCollider2D>());
					farmAreaFieldGameObject.GetComponent<FarmAreaFieldData>().FieldBottom.GetComponent<SpriteRenderer>().sprite = sprites[0];
				}
				else if (sprites.Length == 2)
				{
					farmAreaFieldGameObject.GetComponent<FarmAreaFieldData>().FieldTop.GetComponent<SpriteRenderer>().sprite = sprites[0];
					farmAreaFieldGameObject.GetComponent<FarmAreaFieldData>().FieldBottom.GetComponent<SpriteRenderer>().sprite = sprites[1];
				}

				FarmAreaFieldData farmAreaFieldDataContainer = farmAreaFieldGameObject.GetComponent<FarmAreaFieldData>();
				farmAreaFieldDataContainer.FarmAreaField = farmAreaField;

				// Grown fields get a Crop component and are registered both globally and with the
				// area for cleanup, once: a repeated update of a grown field keeps its one Crop.
				if (farmAreaFieldDataContainer.FarmAreaField.IsInteractable)
				{
					if (farmAreaFieldGameObject.GetComponent<Crop>() == null)
					{
						farmAreaFieldGameObject.AddComponent<Crop>();
						Game.InteractableObjectManager.AddInteractableObject(farmAreaFieldGameObject);
						GetBuildingAreaController().AddInteractableObject(farmAreaFieldGameObject);
					}
				}
				else
				{
					// Non-grown fields lose any Crop and are unregistered from both lists, so an
					// earlier grown state leaves nothing interactable.
					Crop existingCropComponent = farmAreaFieldGameObject.GetComponent<Crop>();
					if (existingCropComponent != null)
					{
						GameObject.Destroy(existingCropComponent);
						Game.InteractableObjectManager.RemoveInteractableObject(farmAreaFieldGameObject);
						GetBuildingAreaController().RemoveInteractableObject(farmAreaFieldGameObject);
					}
				}
			}
		}

		/// <summary>
		/// The key must be new, since Dictionary.Add throws on a duplicate. It is added before
		/// UpdateFarmField, which finds the object through that key and would skip it otherwise.
		/// </summary>
		public void CreateFarmField(float x, float y, FarmAreaField farmAreaField, GameObject lotAreaGameObject)
		{
			GameObject farmAreaFieldGameObject = GameObject.Instantiate(Resources.Load("Field")) as GameObject;
			farmAreaFieldGameObject.GetComponent<FarmAreaFieldData>().FarmAreaField = farmAreaField;
			farmAreaFieldGameObject.transform.position = new Vector3(x, y, 0);
			this.farmAreaFieldGameObjects.Add(getFarmAreaFieldGameObjectIdentifier(farmAreaField), farmAreaFieldGameObject);
			UpdateFarmField(farmAreaField);
			// SetParent keeps the world position set above by default.
			farmAreaFieldGameObject.transform.SetParent(lotAreaGameObject.transform);
		}
	}
}
