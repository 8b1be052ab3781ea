using Game;
using UnityEngine;

namespace Action
{
    /// <summary>
    /// Interacts with the interactable object in front of the player when its input is active.
    /// </summary>
    public class PlayerInteract : IAction
    {
        public bool CanExecute()
        {
            return GameManager.InputController.IsInteractActive();
        }

        /// <summary>
        /// Ignored while any window is open; with nothing in front, nothing happens.
        /// </summary>
        public void Execute(Transform playerTransform, Character.Movement characterMovement)
        {
            if (GameManager.WindowManager.IsAnyWindowOpen())
            {
                return;
            }
            Interactable interactable;
            if (InteractableObjectManager.TryGetInteractableInFront(playerTransform.position, characterMovement.CurrentViewDirection, out interactable))
            {
                interactable.Interact();
            }
        }
    }
}
