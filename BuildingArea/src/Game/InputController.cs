/*
 * Maps fixed keys and Unity's raw axes to the queries that the action classes make in CanExecute,
 * so rebinding an action means changing only its method here.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Reads the movement axes and the key of each player action; a key counts only in the frame
    /// it goes down.
    /// </summary>
    public class InputController
    {
        public Vector2 GetMovementVector()
        {
            // Raw axes skip Unity's smoothing, so holding two keys diagonally gives (1, 1) rather
            // than a normalized vector.
            return new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
        }

        public bool IsInteractActive()
        {
            return Input.GetKeyDown(KeyCode.E);
        }

        public bool IsItemUseActive()
        {
            return Input.GetKeyDown(KeyCode.F);
        }

        public bool IsHouseItemRemoveActive()
        {
            return Input.GetKeyDown(KeyCode.R);
        }

        public bool IsChatToggleActive()
        {
            return Input.GetKeyDown(KeyCode.C);
        }

        public bool IsCharacterEquipmentToggleActive()
        {
            return Input.GetKeyDown(KeyCode.Q);
        }

        public bool IsInventoryToggleActive()
        {
            return Input.GetKeyDown(KeyCode.I);
        }

        public bool IsWindowsCloseActive()
        {
            // Escape drives WindowsClose, which closes every open window at once.
            return Input.GetKeyDown(KeyCode.Escape);
        }

        public bool IsPortalRemoveActive()
        {
            return Input.GetKeyDown(KeyCode.P);
        }
    }
}
