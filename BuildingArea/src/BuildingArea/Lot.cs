/*
 * Plain data for one lot in a building area: owner, grid position and size, sale state, lot and
 * house prices, and lists of its farm fields and houses. Both lists start empty rather than null.
 */
using System.Collections.Generic;

namespace BuildingArea
{
    public class Lot
    {
        public int Id;
        public int BuildingAreaId;
        public int CharacterId;
        public int X;
        public int Y;
        public int Width;
        public int Height;
        public int Price;
        public bool IsForSale;
        public int HousePrice;
        public List<FarmAreaField> FarmAreaFields = new List<FarmAreaField>();
        public List<House> Houses = new List<House>();
    }
}
