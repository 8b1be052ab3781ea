/*
 * Configures the box colliders on one furniture part according to a collision type and forwards
 * trigger enter and exit to the owning FurnitureController. Setting CollisionType at once
 * reconfigures every BoxCollider2D on the object. The colliding types enable all of them and
 * reshape only the non-trigger ones, while NoCollision disables all of them, triggers included.
 * FurnitureController must be assigned before any trigger fires.
 */
using UnityEngine;

namespace BuildingArea
{
    public class FurniturePartCollision : MonoBehaviour
    {

        private CollisionType collisionType;

        /// <summary>
        /// The setter re-runs the collider setup on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public CollisionType CollisionType
        {
            get
            {
                return collisionType;
            }
            set
            {
                this.collisionType = value;
                setupCollision();
            }
        }

        public FurnitureController FurnitureController;
        public Vector2 ColliderSize;

        private void setupCollision()
        {

            // Sizes are in world units within one 0.32-wide tile. Up: a 0.24-high box centred at
            // +0.1 spans -0.02 to 0.22. Down: centred at -0.04, it spans -0.16 to 0.08. UpAndDown:
            // a 0.1-high box at 0.08 spans 0.03 to 0.13. Full covers the whole tile.
            switch (collisionType)
            {
                case CollisionType.CollisionWithOffsetUp:
                    foreach (var col in GetComponents<BoxCollider2D>())
                    {
                        // Re-enabling here undoes an earlier NoCollision, so switching back to a
                        // colliding type restores collisions.
                        col.enabled = true;
                        if (col.isTrigger == false)
                        {
                            col.offset = new Vector2(0f, 0.1f);
                            col.size = new Vector2(0.32f, 0.24f);
                        }
                    }
                    break;
                case CollisionType.CollisionWithOffsetDown:
                    foreach (var col in GetComponents<BoxCollider2D>())
                    {
                        col.enabled = true;
                        if (col.isTrigger == false)
                        {
                            col.offset = new Vector2(0f, -0.04f);
                            col.size = new Vector2(0.32f, 0.24f);
                        }
                    }
                    break;
                case CollisionType.CollisionWithOffsetUpAndDown:
                    foreach (var col in GetComponents<BoxCollider2D>())
                    {
                        col.enabled = true;
                        if (col.isTrigger == false)
                        {
                            col.offset = new Vector2(0f, 0.08f);
                            col.size = new Vector2(0.32f, 0.1f);
                        }
                    }
                    break;
                case CollisionType.FullCollision:
                    foreach (var col in GetComponents<BoxCollider2D>())
                    {
                        col.enabled = true;
                        if (col.isTrigger == false)
                        {
                            col.offset = new Vector2(0f, 0f);
                            col.size = new Vector2(0.32f, 0.32f);
                        }
                    }
                    break;
                case CollisionType.NoCollision:
                    foreach (var col in GetComponents<BoxCollider2D>())
                    {
                        // Trigger colliders are disabled as well, so this part stops sending enter
                        // and exit events to the controller.
                        col.enabled = false;
                    }
                    break;
                // An unlisted value leaves the colliders exactly as they were.
                default:
                    break;
            }
        }
        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Passes this part's transform so the controller knows which part was entered; exit
            // passes nothing.
            FurnitureController.TriggerEnter(this.transform);
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            FurnitureController.TriggerExit();
        }
    }
}
