/*
 * Sizes the lot's trigger box and tells LotController which lot the player is in. Entering sets
 * the current lot from this object's LotData, and exiting sets it to null whichever lot is
 * current.
 */
using UnityEngine;

namespace BuildingArea
{
    public class LotCollision : MonoBehaviour
    {
        public LotController LotController;

        public void SetSize(float width, float height)
        {
            GetComponent<BoxCollider2D>().size = new Vector2(width, height);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            Lot lot = GetComponent<LotData>().Lot;
            LotController.SetCurrentLot(lot);
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            LotController.SetCurrentLot(null);
        }
    }
}
