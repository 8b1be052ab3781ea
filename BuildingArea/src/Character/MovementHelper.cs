/*
 * Converts world positions to integer grid cells, and steps a cell one place in a view direction.
 */
using UnityEngine;
using Game;

namespace Character
{
    public static class MovementHelper
    {
        public static Vector2Int GetIntPosition(Movement movement)
        {
            float x = movement.transform.position.x;
            float y = movement.transform.position.y;

            // Casts truncate toward zero, and Abs makes the result non-negative. For example, if
            // StepSize were 1 and HalfStepSize 0.5, x = 2.6 would give (int)3.1 = 3.
            int xIntValue = Mathf.Abs((int)((x + GameManager.HalfStepSize) / GameManager.StepSize));
            int yIntValue = Mathf.Abs((int)((y - GameManager.StepSize) / GameManager.StepSize));

            return new Vector2Int(xIntValue, yIntValue);
        }
        public static Vector2Int GetIntPosition(Transform transform)
        {
            // This overload adds no half-step offset, and y is negated so positions below the
            // origin give positive rows.
            return new Vector2Int((int)(transform.position.x / GameManager.StepSize), (int)((transform.position.y / GameManager.StepSize)) * -1);
        }

        public static Vector2Int MoveIntPositionToViewDirection(Vector2Int position, ViewDirection viewDirection)
        {
            switch (viewDirection)
            {
                // Rows grow downward, so Up lowers y.
                case ViewDirection.Up:
                    position.y -= 1;
                    break;
                case ViewDirection.Right:
                    position.x += 1;
                    break;
                case ViewDirection.Down:
                    position.y += 1;
                    break;
                case ViewDirection.Left:
                    position.x -= 1;
                    break;
            }

            return position;
        }
    }
}
