/*
 * Translates between raw axis values and facing directions, in both directions.
 */
using UnityEngine;

namespace Character
{
    public static class ViewDirectionHelper
    {
        public static ViewDirection GetViewDirection(float axisRawHorizontal, float axisRawVertical)
        {
            // Only exact combinations of -1, 0 and +1 match. Diagonals resolve to Up or Down, so
            // vertical input wins. (0, 0) or any fractional value falls through to Unknown.
            if(axisRawHorizontal == -1 && axisRawVertical == +1)
            {
                return ViewDirection.Up;
            }
            
            if (axisRawHorizontal == +1 && axisRawVertical == +1)
            {
                return ViewDirection.Up;
            }
            
            if (axisRawHorizontal == 0 && axisRawVertical == +1)
            {
                return ViewDirection.Up;
            }
            
            if (axisRawHorizontal == +1 && axisRawVertical == -1)
            {
                return ViewDirection.Down;
            }
            
            if (axisRawHorizontal == -1 && axisRawVertical == -1)
            {
                return ViewDirection.Down;
            }
            
            if (axisRawHorizontal == 0 && axisRawVertical == -1)
            {
                return ViewDirection.Down;
            }

            // Pure horizontal input is the only way to get Left or Right.
            if (axisRawHorizontal == -1 && axisRawVertical == 0)
            {
                return ViewDirection.Left;
            }

            if (axisRawHorizontal == +1 && axisRawVertical == 0)
            {
                return ViewDirection.Right;
            }

            return ViewDirection.Unknown;
        }

        /// <summary>
        /// This is the inverse mapping: one axis is set to ±1 and the other to 0, so Left gives
        /// (-1, 0). Unknown and any unlisted value give (0, 0). Passing the result back through
        /// GetViewDirection returns the same direction.
        /// </summary>
        public static Vector2 GetAxisRaw(ViewDirection viewDirection)
        {
            int vertical = 0, horizontal = 0;

            switch (viewDirection)
            {
                case ViewDirection.Down:
                    vertical = -1;
                    break;
                case ViewDirection.Up:
                    vertical = +1;
                    break;
                case ViewDirection.Left:
                    horizontal = -1;
                    break;
                case ViewDirection.Right:
                    horizontal = +1;
                    break;
            }

            return new Vector2(horizontal, vertical);
        }
    }
}
