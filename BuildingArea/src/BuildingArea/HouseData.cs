/*
 * Holds a House record and the sprite renderer that draws it, on a scene object.
 */
using UnityEngine;

namespace BuildingArea
{
    public class HouseData : MonoBehaviour
    {
        public House House;
        public SpriteRenderer HouseSprite;
    }
}
