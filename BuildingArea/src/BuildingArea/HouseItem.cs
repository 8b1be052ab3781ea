/*
 * Plain data for one placed piece of furniture: its house and item ids, its grid position and its
 * size in units. One unit is 0.32 world units in each direction.
 */
namespace BuildingArea
{
    public class HouseItem
    {
        public const float WIDTH_PER_UNIT = 0.32f;
        public const float HEIGHT_PER_UNIT = 0.32f;

        public int HouseId {get;set;}
        public int ItemId { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }
    }
}
