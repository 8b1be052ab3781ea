namespace BuildingArea
{
	/// <summary>
	/// Collider layouts of a furniture part, applied by FurniturePartCollision.
	/// </summary>
	public enum CollisionType
	{
		NoCollision,
		CollisionWithOffsetUp,
		CollisionWithOffsetDown,
		CollisionWithOffsetUpAndDown,
		FullCollision
	}
}
