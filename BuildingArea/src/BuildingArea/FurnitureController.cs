/*
 * Shows one piece of furniture of up to 2x2 cells on four part objects and tracks whether the
 * player faces it. Setting HouseItem loads its sprites and sets part colliders by size.
 * TriggerEnter and TriggerExit count contacts with the parts, and together with view-direction
 * changes they decide the static CurrentHouseItem, which all furniture shares. They also raise
 * OnUpdatePlayerCollisionCounter so listeners can react. Awake subscribes to Movement's static
 * event and OnDestroy unsubscribes.
 */
using Inventory;
using System.IO;
using UnityEngine;

namespace BuildingArea
{
	public class FurnitureController : MonoBehaviour
	{
		/// <summary>
		/// In the four-sprite cases, sprites are laid out by index: 0 top left, 1 top right, 2
		/// bottom left, 3 bottom right.
		/// </summary>
		public GameObject TopLeft;
		public GameObject TopRight;
		public GameObject BottomLeft;
		public GameObject BottomRight;

		public delegate void PlayerCollisionCounterUpdateHandler(object sender, System.EventArgs e);
		/// <summary>
		/// Static, so subscribers hear every furniture instance; raised when the faced item is set
		/// or when contact with one ends.
		/// </summary>
		public static event PlayerCollisionCounterUpdateHandler OnUpdatePlayerCollisionCounter;

		private HouseItem houseItem;

		private Transform PlayerTransform;

		private Character.Movement PlayerMovement;

		private Transform CollidingPartTransform;

		/// <summary>
		/// Number of parts currently touched; the item is cleared only when it falls back to 0.
		/// </summary>
		private int CollidingCount;

		/// <summary>
		/// Shared by all instances: the item last found to be faced by the player, or null.
		/// </summary>
		public static HouseItem CurrentHouseItem;

		public HouseItem HouseItem
		{
			get
			{
				return this.houseItem;
			}
			set
			{
				this.houseItem = value;
				this.loadSprite();
			}
		}

		/// <summary>
		/// Requires an object tagged Player with a Movement in its children. The static
		/// subscription must be undone in OnDestroy, or the event would keep calling a destroyed
		/// instance.
		/// </summary>
		private void Awake()
		{
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			this.PlayerTransform = player.transform;
			this.PlayerMovement = player.GetComponentInChildren<Character.Movement>();
			Character.Movement.OnViewDirectionChange += Movement_OnViewDirectionChange;
		}

		private void OnDestroy()
		{
			Character.Movement.OnViewDirectionChange -= Movement_OnViewDirectionChange;
		}

		private void initPartColliders()
		{
			this.TopLeft.GetComponent<FurniturePartCollision>().CollisionType = CollisionType.NoCollision;
			this.TopRight.GetComponent<FurniturePartCollision>().CollisionType = CollisionType.NoCollision;
			this.BottomLeft.GetComponent<FurniturePartCollision>().CollisionType = CollisionType.NoCollision;
			this.BottomRight.GetComponent<FurniturePartCollision>().CollisionType = CollisionType.NoCollision;
		}

		/// <summary>
		/// Loads all sprites under Sprites/Furniture/ plus the item's sprite name; their order
		/// decides which part gets which sprite.
		/// </summary>
		private Sprite[] getSprites()
		{
			return Resources.LoadAll<Sprite>(Path.Combine("Sprites", "Furniture", ItemHelper.GetFurnitureSprite(this.houseItem.ItemId)));
		}

		/// <summary>
		/// All parts are reset to no collision and no sprite first, so a reused object keeps no
		/// colliders or sprites from an earlier size. Sizes other than 1x1, 1x2, 2x1 and 2x2 get no sprites.
		/// </summary>
		private void loadSprite()
		{
			this.initPartColliders();
			foreach (GameObject part in new[] { this.TopLeft, this.TopRight, this.BottomLeft, this.BottomRight })
			{
				part.GetComponent<SpriteRenderer>().sprite = null;
			}
			Sprite[] sprites = this.getSprites();

			if (this.houseItem.Width == 1 && this.houseItem.Height == 1)
			{
				// Determine which sprite to use on base of amount of sprites.
				// Sitting sprite only consists one sprite (bottom).
				// Normal sprite of a chair consists two sprites (top and bottom)
				if (sprites.Length == 1)
				{
					this.BottomLeft.GetComponent<SpriteRenderer>().sprite = sprites[0];
					this.BottomLeft.GetComponent<FurniturePartCollision>().CollisionType = CollisionType.CollisionWithOffsetUpAndDown;
				}
				else
				{
					this.TopLeft.GetComponent<SpriteRenderer>().sprite = sprites[0];
					this.BottomLeft.GetComponent<SpriteRenderer>().sprite = sprites[1];
					this.BottomLeft.GetComponent<FurniturePartCollision>().CollisionType = CollisionType.CollisionWithOffsetUpAndDown;
				}
			}
			//Vertical
			if (this.houseItem.Width == 1 && this.houseItem.Height == 2)
			{
				// Needs at least two sprites: index 0 goes on top and 1 on the bottom.
				this.TopLeft.GetComponent<SpriteRenderer>().sprite = sprites[0];
				this.BottomLeft.GetComponent<SpriteRenderer>().sprite = sprites[1];
				this.TopLeft.GetComponent<FurniturePartCollision>().CollisionType = CollisionType.CollisionWithOffsetDown;
				this.BottomLeft.GetComponent<FurniturePartCollision>().CollisionType = CollisionType.CollisionWithOffsetUp;
			}
			//Horizontal
			if (this.houseItem.Width == 2 && this.houseItem.Height == 1)
			{
				// Two sprites fill only the bottom row; otherwise four are expected, as in 2x2,
				// and the top row is drawn without collision.
				if (sprites.Length == 2)
				{
					this.BottomLeft.GetComponent<SpriteRenderer>().sprite = sprites[0];
					this.BottomRight.GetComponent<SpriteRenderer>().sprite = sprites[1];
				}
				else
				{
					this.TopLeft.GetComponent<SpriteRenderer>().sprite = sprites[0];
					this.TopRight.GetComponent<SpriteRenderer>().sprite = sprites[1];
					this.BottomLeft.GetComponent<SpriteRenderer>().sprite = sprites[2];
					this.BottomRight.GetComponent<SpriteRenderer>().sprite = sprites[3];
				}
				this.BottomLeft.GetComponent<FurniturePartCollision>().CollisionType = CollisionType.CollisionWithOffsetUpAndDown;
				this.BottomRight.GetComponent<FurniturePartCollision>().CollisionType = CollisionType.CollisionWithOffsetUpAndDown;
			}
			//2x2
			if (this.houseItem.Width == 2 && this.houseItem.Height == 2)
			{
				// Every part blocks fully here, unlike the other sizes.
				this.TopLeft.GetComponent<SpriteRenderer>().sprite = sprites[0];
				this.TopRight.GetComponent<SpriteRenderer>().sprite = sprites[1];
				this.BottomLeft.GetComponent<SpriteRenderer>().sprite = sprites[2];
				this.BottomRight.GetComponent<SpriteRenderer>().sprite = sprites[3];
				this.TopLeft.GetComponent<FurniturePartCollision>().CollisionType = CollisionType.FullCollision;
				this.TopRight.GetComponent<FurniturePartCollision>().CollisionType = CollisionType.FullCollision;
				this.BottomLeft.GetComponent<FurniturePartCollision>().CollisionType = CollisionType.FullCollision;
				this.BottomRight.GetComponent<FurniturePartCollision>().CollisionType = CollisionType.FullCollision;
			}
		}

		/// <summary>
		/// Event handler for CHange of the View Direction
		/// </summary>
		private void Movement_OnViewDirectionChange(object sender, System.EventArgs e)
		{
			// Re-checks only while some part is touched, since DetermineCurrentHouseItem needs
			// CollidingPartTransform, which is null otherwise.
			if (this.CollidingCount > 0)
			{
				this.DetermineCurrentHouseItem();
			}
		}

		public void TriggerEnter(Transform collidingPartTransform)
		{
			// Each part entered counts once, and the latest part is the one used for the direction
			// check.
			this.CollidingCount++;
			// For the furniture object we need the collidingPart to calculate the direction
			this.CollidingPartTransform = collidingPartTransform;
			this.DetermineCurrentHouseItem();
		}

		public void TriggerExit()
		{
			this.CollidingCount--;
			// The shared item is cleared only when the last part is left, and only if it is this
			// furniture's: another furniture the player still touches and faces keeps it.
			if (this.CollidingCount == 0)
			{
				this.CollidingPartTransform = null;
				if (FurnitureController.CurrentHouseItem == this.houseItem)
				{
					FurnitureController.CurrentHouseItem = null;
				}
				// Notify the HouseController (and whatever) that the current furntiure object is gone.
				OnUpdatePlayerCollisionCounter?.Invoke(this, null);
			}
		}

		private void DetermineCurrentHouseItem()
		{
			// The player's position in the part's local space decides which way the player must
			// look to face it.
			Vector3 localCoordinates = this.CollidingPartTransform.InverseTransformPoint(this.PlayerTransform.position);

			Character.ViewDirection viewDirection = Character.ViewDirection.Unknown;
			// The larger axis wins. Example: local (-0.3, 0.1) puts the player left of the part,
			// so the player must look Right; equal magnitudes leave Unknown.
			if (localCoordinates.x < 0 && Mathf.Abs(localCoordinates.x) > Mathf.Abs(localCoordinates.y))
			{
				viewDirection = Character.ViewDirection.Right;
			}
			if (localCoordinates.x > 0 && Mathf.Abs(localCoordinates.x) > Mathf.Abs(localCoordinates.y))
			{
				viewDirection = Character.ViewDirection.Left;
			}
			if (localCoordinates.y > 0 && Mathf.Abs(localCoordinates.x) < Mathf.Abs(localCoordinates.y))
			{
				viewDirection = Character.ViewDirection.Down;
			}
			if (localCoordinates.y < 0 && Mathf.Abs(localCoordinates.x) < Mathf.Abs(localCoordinates.y))
			{
				viewDirection = Character.ViewDirection.Up;
			}

			// Only a matching view direction claims the shared item; a mismatch leaves
			// CurrentHouseItem as it was.
			if (this.PlayerMovement.CurrentViewDirection == viewDirection)
			{
				FurnitureController.CurrentHouseItem = houseItem;
				OnUpdatePlayerCollisionCounter?.Invoke(this, null);
			}
		}
	}
}
