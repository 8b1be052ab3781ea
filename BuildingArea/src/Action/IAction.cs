using UnityEngine;

namespace Action
{
    /// <summary>
    /// A player action that Controller checks every frame and runs when its input is active.
    /// </summary>
    public interface IAction
    {
        bool CanExecute();

        void Execute(Transform playerTransform, Character.Movement characterMovement);
    }
}
