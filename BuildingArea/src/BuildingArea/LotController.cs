/*
 * Builds the fenced area, trigger zone and sale sign for each lot of a building area, and keeps
 * the lot data and signs in step with updates. Start loads the fence sprites by name from
 * Resources, so fences can only be built after it has run. SetLots stores the lot list and resets
 * the sign list. BuildLots then builds one area per lot, parented under a lot prefab that carries
 * LotData and LotCollision. UpdateLot changes a stored lot and passes it to that lot's sign.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BuildingArea
{
    public class LotController : MonoBehaviour
    {
        public GameObject LotPrefab;
        public GameObject FencePrefab;
        public GameObject SignPrefab;
        /// <summary>
        /// Null until SetLots is called; GetLots covers this by returning an empty list.
        /// </summary>
        private List<Lot> lots;
        private List<GameObject> lotAreas = new List<GameObject>();
        private List<GameObject> signs = new List<GameObject>();
        private Lot currentLot;
        /// <summary>
        /// Keyed by sprite asset name, for example "horizontal_top" as looked up by CreateFence.
        /// </summary>
        private Dictionary<string, Sprite> fenceSprites;

        void Start()
        {
            LoadFenceSprites();
        }

        public BuildingAreaController GetBuildingAreaController()
        {
            return GetComponent<BuildingAreaController>();
        }

        public void SetCurrentLot(Lot lot)
        {
            this.currentLot = lot;
        }

        public Lot GetCurrentLot()
        {
            return currentLot;
        }

        public void SetLots(List<Lot> lots)
        {
            this.lots = lots;
            // Old sign objects are not destroyed here; they are children of their lot areas and go
            // when that area is destroyed.
            signs = new List<GameObject>();
        }

        public List<Lot> GetLots()
        {
            if(lots == null)
            {
                // A new empty list is returned on each call, so adding to the result before
                // SetLots stores nothing.
                return new List<Lot>();
            }
            return lots;
        }

        public bool TryGetLotArea(int lotId, out GameObject lotArea)
        {
            lotArea = null;
            foreach (GameObject lotAreaGameObject in lotAreas)
            {
                // A linear search that compares ids through each area's LotData; the first match
                // wins.
                if (lotAreaGameObject.GetComponent<LotData>().Lot.Id == lotId)
                {
                    lotArea = lotAreaGameObject;
                    return true;
                }
            }

            return false;
        }

        public void BuildLots()
        {
   
            foreach (var l in GetLots())
            {
                BuildLotArea(l);
            }
        }

        /// <summary>
        /// Copies only owner, sale and price fields into the stored lot, then hands the stored lot,
        /// which keeps its houses, to the sign. Unknown ids are ignored.
        /// </summary>
        public void UpdateLot(Lot lotToUpdate)
        {
            foreach (var l in GetLots())
            {
                if(l.Id == lotToUpdate.Id)
                {
                    l.CharacterId = lotToUpdate.CharacterId;
                    l.IsForSale = lotToUpdate.IsForSale;
                    l.Price = lotToUpdate.Price;
                    l.HousePrice = lotToUpdate.HousePrice;

                    UpdateSign(l);
                    return;
                }
            }
        }

        /// <summary>
        /// Dictionary.Add throws if two sprites share a name, and calling this again replaces the
        /// whole dictionary.
        /// </summary>
        public void LoadFenceSprites()
        {
            fenceSprites = new Dictionary<string, Sprite>();
            Sprite[] sprites = Resources.LoadAll<Sprite>("Sprites/fence");
            foreach(Sprite sprite in sprites)
            {
                fenceSprites.Add(sprite.name, sprite);
            }
        }

        public void CreateFence(float x, float y, string sprite, Vector2 collisionSize)
        {
            CreateFence(x, y, sprite, collisionSize, null);
        }

        public void CreateFence(float x, float y, string sprite, Vector2 collisionSize, GameObject lotAreaGameObject)
        {
            GameObject go = Instantiate(FencePrefab);
            go.transform.position = new Vector3(x, y, 0f);
            Sprite topSprite;
            // A missing sprite variant is skipped, so that half of the fence keeps whatever sprite
            // the prefab set.
            if (fenceSprites.TryGetValue($"{sprite}_top", out topSprite)){
                go.transform.Find("Top").GetComponent<SpriteRenderer>().sprite = topSprite;
            }
            Sprite bottomSprite;
            if(fenceSprites.TryGetValue($"{sprite}_bottom", out bottomSprite))
            {
                go.transform.Find("Bottom").GetComponent<SpriteRenderer>().sprite = bottomSprite;
            }
            go.transform.GetChild(0).gameObject.GetComponent<BoxCollider2D>().size = collisionSize;
            // Without a parent the fence is not removed when a lot area is destroyed.
            if(lotAreaGameObject != null)
            {
                go.transform.SetParent(lotAreaGameObject.transform);
            }
        }

        public void DestroyLotArea(int lotId)
        {
            GameObject lotArea = null;
            foreach (var lotAreaGameObject in lotAreas)
            {
                if(lotAreaGameObject.GetComponent<LotData>().Lot.Id == lotId)
                {
                    lotArea = lotAreaGameObject;
                    Destroy(lotArea);
                    break;
                }
            }
            // The removal happens after the loop because changing a List during foreach throws.
            // Unity's Destroy is deferred to the end of the frame, so the object still exists at
            // this point.
            if(lotArea != null)
            {
                lotAreas.Remove(lotArea);
            }
        }

        public void BuildLotArea(Lot lot)
        {
            // The lot's previous area is destroyed first, together with every fence and sign
            // parented to it, so BuildLotArea can be called again for the same lot.
            DestroyLotArea(lot.Id);

            // Tiles are 0.32 world units, and y is negated so rows grow downward. For X=10, Y=5,
            // Width=10, Height=8: startX=3.2, startY=-1.6, endX=6.4, bottomHouseDoorY=-4.16. The
            // trigger is centred at (4.8, -2.88) and sized 3.2 by 2.56.
            float startX = lot.X * 0.32f;
            float startY = lot.Y * 0.32f * -1;
            int horizontalFencesCount = lot.Width;
            int verticalFencesCount = lot.Height * 2;

            float bottomHouseDoorY = startY - (lot.Height * 0.32f);
            float endX = startX + lot.Width * 0.32f;

            float hor = endX - startX;
            float vert = Mathf.Abs(bottomHouseDoorY - startY);
            Vector2 area = new Vector2((startX + endX) / 2, (startY + bottomHouseDoorY) / 2);
            GameObject lotAreaGameObject = Instantiate(LotPrefab);
            lotAreaGameObject.transform.position = area;
            LotCollision lotCollision = lotAreaGameObject.GetComponent<LotCollision>();
            lotCollision.SetSize(hor, vert);
            lotCollision.LotController = this;
            lotAreaGameObject.GetComponent<LotData>().Lot = lot;

            // Index 0 is left for the corner pieces. Width 10 gives i = 1..9 along the top edge.
            for (var i = 1; i < horizontalFencesCount; i++)
            {
                float fenceX = startX + (i * Fence.HorizontalStepSize);
                CreateFence(fenceX, startY, "horizontal", Fence.CollisionSizeHorizontal, lotAreaGameObject);
                // The bottom edge skips i = 3 to 6 to leave the door gap. With Width 10, the
                // bottom pieces sit at i = 1, 2, 7, 8 and 9.
                if (i < 3 || i > 6) //bottom wall gap (because of house door)
                {
                    CreateFence(fenceX, bottomHouseDoorY, "horizontal", Fence.CollisionSizeHorizontal, lotAreaGameObject);
                }
            }

            // Twice as many vertical pieces as rows are placed on each side, each one
            // Fence.VerticalStepSize further down.
            for (var i = 1; i < verticalFencesCount; i++)
            {
                float fenceY = startY + (i * Fence.VerticalStepSize * -1);
                CreateFence(startX, fenceY, "vertical", Fence.CollisionSizeVertical, lotAreaGameObject);
                CreateFence(endX, fenceY, "vertical", Fence.CollisionSizeVertical, lotAreaGameObject);
            }

            //corners of bottom wall gap
            CreateFence(startX + (3 * 0.32f), bottomHouseDoorY, "bottom_right", Fence.CollisionSizeVertical, lotAreaGameObject);
            // Together with the bottom_right piece at 3 tiles, this piece at 6 tiles frames the
            // door gap. These gap corners use the vertical collision size, unlike the outer
            // corners.
            CreateFence(startX + (6 * 0.32f), bottomHouseDoorY, "bottom_left", Fence.CollisionSizeVertical, lotAreaGameObject);

            //corners
            CreateFence(startX, startY, "top_left", Fence.CollisionSizeDefault, lotAreaGameObject);
            CreateFence(startX + lot.Width * 0.32f, startY, "top_right", Fence.CollisionSizeDefault, lotAreaGameObject);
            // The bottom corners sit Height*2 vertical steps below startY, one step past the last
            // vertical piece at Height*2-1.
            CreateFence(startX, startY + lot.Height * 2 * Fence.VerticalStepSize * -1, "bottom_left", Fence.CollisionSizeDefault, lotAreaGameObject);
            CreateFence(startX + lot.Width * 0.32f, startY + lot.Height * 2 * Fence.VerticalStepSize * -1, "bottom_right", Fence.CollisionSizeDefault, lotAreaGameObject);

            //house For Sale SIGN
            float signX = startX + 0.32f;
            // The sign goes one tile right of the left edge and one tile below the bottom fence,
            // so -4.16 becomes -4.48 in the example above.
            float signY = bottomHouseDoorY - 0.32f;
            CreateSign(signX, signY, lotAreaGameObject);

            // The area is registered only after all its children exist; from here on TryGetLotArea
            // and DestroyLotArea can find it.
            lotAreas.Add(lotAreaGameObject);
        }

        public void CreateSign(float x, float y, GameObject lotAreaGameObject)
        {
            GameObject sign = Instantiate(SignPrefab);
            // The Lot setter on the sign also copies the owner id and refreshes any open sign
            // window.
            sign.GetComponent<SignInteractable>().Lot = lotAreaGameObject.GetComponent<LotData>().Lot;
            sign.transform.position = new Vector3(x, y);
            // The sign is registered both with the global interactable manager and with the
            // building area controller.
            Game.InteractableObjectManager.AddInteractableObject(sign);
            signs.Add(sign);
            GetBuildingAreaController().AddInteractableObject(sign);
            sign.transform.SetParent(lotAreaGameObject.transform);
        }

        /// <summary>
        /// Only the first sign with a matching lot id is updated; setting its Lot rebuilds its
        /// window if that window is open.
        /// </summary>
        public void UpdateSign(Lot lotToUpdate)
        {
            foreach(var sign in signs)
            {
                SignInteractable signInteractable = sign.GetComponent<SignInteractable>();
                if(signInteractable.Lot.Id == lotToUpdate.Id)
                {
                    signInteractable.Lot = lotToUpdate;
                    return;
                }
            }
        }
    }
}
