/*
 * Component on a field object that holds its FarmAreaField and the top and bottom part objects;
 * setting the field also rebuilds FarmAreaFieldDebug as (x/y), Plant = id.
 */
using UnityEngine;

namespace BuildingArea
{
	public class FarmAreaFieldData : MonoBehaviour
	{
		private FarmAreaField farmAreaField;

		public FarmAreaField FarmAreaField
		{
			get
			{
				return this.farmAreaField;
			}
			set
			{
				this.farmAreaField = value;
				this.FarmAreaFieldDebug = string.Format("({0}/{1}), Plant = {2}", farmAreaField.X, farmAreaField.Y, farmAreaField.PlantId);
			}
		}

		public GameObject FieldTop;
		public GameObject FieldBottom;

		public string FarmAreaFieldDebug;
	}
}
