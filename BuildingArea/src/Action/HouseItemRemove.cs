using Audio;
using BuildingArea;
using Game;
using Server.MessageProtocol;
using UnityEngine;

namespace Action
{
    /// <summary>
    /// Asks the server to remove the furniture item the player faces when its input is active.
    /// </summary>
    public class HouseItemRemove : IAction
    {
        public bool CanExecute()
        {
            return GameManager.InputController.IsHouseItemRemoveActive();
        }

        public void Execute(Transform playerTransform, Character.Movement characterMovement)
        {
            HouseItem houseItem = FurnitureController.CurrentHouseItem;
            if (houseItem == null)
            {
                return;
            }
            NetworkManagement.NetworkManagement.UdpSocket.Send(new HouseItemRemoveRequest { HouseId = houseItem.HouseId, X = houseItem.X, Y = houseItem.Y });
            Object.FindObjectOfType<AudioManager>()?.Play(AudioNameConstant.HOUSE_ITEM_REMOVE);
        }
    }
}
