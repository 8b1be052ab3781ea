/*
 * Shared constants for fence pieces: sprite part names, step sizes and collider sizes, passed to
 * LotController.CreateFence when sides are closed.
 */
using UnityEngine;

namespace BuildingArea
{
	public static class Fence
	{
		public const float HorizontalStepSize = 0.32f;

		public const float VerticalStepSize = 0.16f;

		public const string SpriteNameBottomLeft = "bottom_left";

		/// <summary>
		/// Same value as CollisionSizeDefault; horizontal pieces are twice as wide.
		/// </summary>
		public static Vector2 CollisionSizeVertical = new Vector2(0.16f, 0.13f);

		public static Vector2 CollisionSizeDefault = new Vector2(0.16f, 0.13f);

		public static Vector2 CollisionSizeHorizontal = new Vector2(0.32f, 0.13f);

		public const string SpriteNameBottomRight = "bottom_right";

		public const string SpriteNameTopLeft = "top_left";

		public const string SpriteNameTopRight = "top_right";

		public const string SpriteNameVertical = "vertical";

		public const string SpriteNameHorizontal = "horizontal";
	}
}
