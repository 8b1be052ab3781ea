/*
 * Plain data for one house: ids linking it to a lot and an owning character, a grid position and
 * an inner size, plus constants for a fixed 6 by 6 house size with its inner origin at 0,0.
 */
namespace BuildingArea
{
    public class House
    {
        public const int HOUSE_INNER_X_MIN = 0;
        public const int HOUSE_INNER_Y_MIN = 0;
        public const int HOUSE_WIDTH = 6;
        public const int HOUSE_HEIGHT = 6;

        public int Id { get; set; }
        public int LotId { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int InnerWidth { get; set; }
        public int InnerHeight { get; set; }
        public int CharacterId { get; set; }
    }
}
