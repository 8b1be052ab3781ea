using UnityEngine;

namespace Warp
{
	/// <summary>
	/// Holds the warp of a warp object; setting it places the object at the warp's position.
	/// </summary>
	public class WarpController : MonoBehaviour
	{
		private Warp warp;

		public Warp Warp
		{
			get
			{
				return this.warp;
			}
			set
			{
				this.warp = value;
				this.transform.position = new Vector3(value.X, value.Y, 0);
			}
		}
	}
}
