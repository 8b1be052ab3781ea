/*
 * Loads and shows the furniture of the current house. Start registers the awaited responses and
 * then asks the server over UDP for the house data and the house items, both keyed by the current
 * channel's reference id. The house and the item list are stored through SetHouse and
 * SetHouseItems. PlaceHouseItems spawns one furniture object per item, and a dictionary keyed by
 * grid position tracks the spawned objects so they can be looked up and removed by X,Y.
 */
using System.Collections.Generic;
using UnityEngine;
using Game;

namespace BuildingArea
{
    public class HouseController : MonoBehaviour
    {
        public GameObject FurniturePrefab;

        private List<HouseItem> houseItems = new List<HouseItem>();
        private Dictionary<Vector2Int, GameObject> houseItemGameObjects = new Dictionary<Vector2Int, GameObject>();
        private House house = new House();

        private void Start()
        {
            Server.MessageProtocol.HouseItemsRequest houseItemsRequestMessage = new Server.MessageProtocol.HouseItemsRequest();
            houseItemsRequestMessage.HouseId = GameManager.CurrentChannel.ReferenceId;

            Server.MessageProtocol.HouseDataRequest houseDataRequestMessage = new Server.MessageProtocol.HouseDataRequest();
            houseDataRequestMessage.HouseId = GameManager.CurrentChannel.ReferenceId;

            // Both awaited responses are registered before either request is sent. The items entry
            // also carries its request object, and the data entry is set to expect one response.
            NetworkManagement.MessageManager.AddAwatedResponse(Server.MessageTypeCode.HouseItemsResponse, houseItemsRequestMessage);
            NetworkManagement.MessageManager.AddAwatedResponse(Server.MessageTypeCode.HouseDataResponse);
            NetworkManagement.MessageManager.SetAwatedResponseExpectedCount(Server.MessageTypeCode.HouseDataResponse, 1);

            NetworkManagement.NetworkManagement.UdpSocket.Send(houseDataRequestMessage);
            NetworkManagement.NetworkManagement.UdpSocket.Send(houseItemsRequestMessage);
        }

        public void SetHouse(House house)
        {
            this.house = house;
        }

        public House GetHouse()
        {
            return house;
        }

        public GameObject GetHouseItemGameObject(int x, int y)
        {
            GameObject gameObject;
            if(houseItemGameObjects.TryGetValue(new Vector2Int(x, y), out gameObject))
            {
                return gameObject;
            }
            return null;
        }

        public List<HouseItem> GetHouseItems()
        {
            return houseItems;
        }

        /// <summary>
        /// This replaces the list reference only; objects already spawned stay in the position
        /// dictionary.
        /// </summary>
        public void SetHouseItems(List<HouseItem> houseItems)
        {
            this.houseItems = houseItems;
        }

        /// <summary>
        /// Calling this twice for the same items throws, because PlaceHouseItem adds each position
        /// with Dictionary.Add, which rejects a duplicate key.
        /// </summary>
        public void PlaceHouseItems()
        {
            foreach(var hi in houseItems)
            {
                PlaceHouseItem(hi);
            }
        }

        /// <summary>
        /// This only records the item; nothing is shown until PlaceHouseItem is called for it.
        /// </summary>
        public void AddHouseItem(HouseItem houseItem)
        {
            houseItems.Add(houseItem);
        }

        public void RemoveHouseItem(int houseItemX, int houseItemY)
        {
            // Items are matched by grid position only, and the first match is removed. If no item
            // matches, nothing is destroyed, even when an object is stored at that key.
            HouseItem houseItemToRemove = houseItems.Find(x => x.X == houseItemX && x.Y == houseItemY);
            if (houseItemToRemove != null)
            {
                GameObject houseItemGameObject;
                if(houseItemGameObjects.TryGetValue(new Vector2Int(houseItemX, houseItemY), out houseItemGameObject))
                {
                    Destroy(houseItemGameObject);
                    houseItemGameObjects.Remove(new Vector2Int(houseItemX, houseItemY));
                }

                houseItems.Remove(houseItemToRemove);
            }
        }

        public void PlaceHouseItem(HouseItem houseItem)
        {

            // One unit is 0.32 world units. X=2 gives 2*0.32+0.16 = 0.8, the centre of the third
            // column. Y=3 gives -0.96, because rows run downward.
            float x = houseItem.X * HouseItem.WIDTH_PER_UNIT + HouseItem.WIDTH_PER_UNIT / 2;
            float y = houseItem.Y * HouseItem.HEIGHT_PER_UNIT * -1;
            GameObject go = Instantiate(FurniturePrefab);
            go.transform.position = new Vector3(x, y, 0f);
            // The spawned object's FurnitureController receives the item, and the object is keyed
            // by the item's grid position for later lookup and removal.
            go.GetComponent<FurnitureController>().HouseItem = houseItem;
            houseItemGameObjects.Add(new Vector2Int(houseItem.X, houseItem.Y), go);
        }

    }

}
