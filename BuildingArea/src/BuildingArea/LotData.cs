/*
 * Holds a lot on its area object and mirrors the lot's id into the public LotId field whenever Lot
 * is set. Assigning null throws a NullReferenceException, because the setter reads lot.Id.
 */
using UnityEngine;

namespace BuildingArea
{
    public class LotData : MonoBehaviour
    {
        public int LotId;

        private Lot lot;

        public Lot Lot
        {
            get
            {
                return lot;
            }
            set
            {
                lot = value;
                LotId = lot.Id;
            }
        }
    }
}
