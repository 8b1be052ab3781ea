using Audio;
using BuildingArea;
using Game;
using Inventory;
using Server.MessageProtocol;
using UnityEngine;

namespace Action
{
    /// <summary>
    /// Uses the selected item on the faced tile: on the building area it creates, sows or waters a
    /// field of the own lot; in a house it places a furniture item.
    /// </summary>
    public class SelectedItemUse : IAction
    {
        private BuildingAreaHelper buildingAreaHelper = new BuildingAreaHelper();

        public bool CanExecute()
        {
            return GameManager.InputController.IsItemUseActive();
        }

        /// <summary>
        /// Ignored while any window is open and for the empty item.
        /// </summary>
        public void Execute(Transform playerTransform, Character.Movement characterMovement)
        {
            Item item = GameManager.CharacterActionManagement.SelectedItem;
            if (GameManager.WindowManager.IsAnyWindowOpen() || item.Id == 0)
            {
                return;
            }
            BuildingAreaController buildingAreaController = Object.FindObjectOfType<BuildingAreaController>();
            if (buildingAreaController != null)
            {
                this.useOnField(item, buildingAreaController, characterMovement);
            }
            else if (Object.FindObjectOfType<HouseController>() != null)
            {
                this.placeFurniture(item, playerTransform, characterMovement);
            }
        }

        /// <summary>
        /// The field set manager lets one request per field and type through until the field
        /// changes.
        /// </summary>
        private void useOnField(Item item, BuildingAreaController buildingAreaController, Character.Movement characterMovement)
        {
            Vector2Int tile = Character.MovementHelper.MoveIntPositionToViewDirection(Character.MovementHelper.GetIntPosition(characterMovement), characterMovement.CurrentViewDirection);
            FarmAreaFieldType farmAreaFieldType;
            Lot lot;
            if (!this.buildingAreaHelper.IsInCharacterLot(tile.x, tile.y)
                || !ItemHelper.TryGetFarmAreaFieldType(item.Id, out farmAreaFieldType)
                || !this.buildingAreaHelper.TryGetCurrentLot(tile.x, tile.y, out lot))
            {
                return;
            }
            Vector2Int coordinates = this.buildingAreaHelper.GetCharacterCoordinatesInLot(tile.x, tile.y);
            FarmAreaFieldSetManager farmAreaFieldSetManager = buildingAreaController.GetFarmAreaFieldController().FarmAreaFieldSetManager;
            if (farmAreaFieldSetManager.IsFarmFieldSet(lot.Id, coordinates.x, coordinates.y, farmAreaFieldType))
            {
                return;
            }
            farmAreaFieldSetManager.AddSetFarmField(lot.Id, coordinates.x, coordinates.y, farmAreaFieldType);
            NetworkManagement.NetworkManagement.UdpSocket.Send(new ItemUseRequest { ItemId = item.Id, LotId = lot.Id, X = coordinates.x, Y = coordinates.y });

            string sound = AudioNameConstant.FIELD_CREATE;
            if (farmAreaFieldType == FarmAreaFieldType.SEEDS)
            {
                sound = AudioNameConstant.SOW;
            }
            else if (farmAreaFieldType == FarmAreaFieldType.WATER)
            {
                sound = AudioNameConstant.WATERING;
            }
            Object.FindObjectOfType<AudioManager>()?.Play(sound);
        }

        /// <summary>
        /// Only furniture items are placed; inside a house the lot id is 0.
        /// </summary>
        private void placeFurniture(Item item, Transform playerTransform, Character.Movement characterMovement)
        {
            if (string.IsNullOrEmpty(ItemHelper.GetFurnitureSprite(item.Id)))
            {
                return;
            }
            Vector2Int tile = Character.MovementHelper.MoveIntPositionToViewDirection(Character.MovementHelper.GetIntPosition(playerTransform), characterMovement.CurrentViewDirection);
            NetworkManagement.NetworkManagement.UdpSocket.Send(new ItemUseRequest { ItemId = item.Id, LotId = 0, X = tile.x, Y = tile.y });
            Object.FindObjectOfType<AudioManager>()?.Play(AudioNameConstant.HOUSE_ITEM_PLACE);
        }
    }
}
