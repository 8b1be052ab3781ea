using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Keeps the scene's interactable objects and finds the one the player faces.
    /// </summary>
    public static class InteractableObjectManager
    {
        private static List<GameObject> interactableObjects = new List<GameObject>();

        public static void AddInteractableObject(GameObject interactableObject)
        {
            interactableObjects.Add(interactableObject);
        }

        public static void RemoveInteractableObject(GameObject interactableObject)
        {
            interactableObjects.Remove(interactableObject);
        }

        /// <summary>
        /// Looks one step ahead of the position and takes the nearest interactable within one step
        /// of that point; destroyed objects and objects without an Interactable are skipped.
        /// </summary>
        public static bool TryGetInteractableInFront(Vector3 position, Character.ViewDirection viewDirection, out Interactable interactable)
        {
            interactable = null;
            Vector2 axisRaw = Character.ViewDirectionHelper.GetAxisRaw(viewDirection);
            Vector3 point = position + new Vector3(axisRaw.x, axisRaw.y, 0) * GameManager.StepSize;
            float nearestDistance = GameManager.StepSize;
            foreach (GameObject interactableObject in interactableObjects)
            {
                if (interactableObject == null || interactableObject.GetComponent<Interactable>() == null)
                {
                    continue;
                }
                float distance = Vector3.Distance(point, interactableObject.transform.position);
                if (distance <= nearestDistance)
                {
                    nearestDistance = distance;
                    interactable = interactableObject.GetComponent<Interactable>();
                }
            }
            return interactable != null;
        }
    }
}
