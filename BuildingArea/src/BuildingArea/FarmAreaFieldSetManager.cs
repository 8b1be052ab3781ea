/*
 * Records which farm cells are set, as strings of area id, x, y and field type kept in a list.
 * Adding skips duplicates. The overloads without a type check or clear every FarmAreaFieldType
 * value for the cell. Lookups scan the whole list.
 */
using System.Collections.Generic;
using System;


namespace BuildingArea
{
	public class FarmAreaFieldSetManager
	{
		private List<string> setFarmAreaField = new List<string>();

		/// <summary>
		/// Enums format by name, so (5, 3, 2, BLANK) gives 5_3_2_BLANK.
		/// </summary>
		private string formatFarmFieldSetString(int farmAreaId, int x, int y, FarmAreaFieldType farmAreaFieldType)
		{
			return string.Format("{0}_{1}_{2}_{3}", farmAreaId, x, y, farmAreaFieldType);
		}

		public void AddSetFarmField(int farmAreaId, int x, int y, FarmAreaFieldType farmAreaFieldType)
		{
			if (!this.IsFarmFieldSet(farmAreaId, x, y, farmAreaFieldType))
			{
				this.setFarmAreaField.Add(this.formatFarmFieldSetString(farmAreaId, x, y, farmAreaFieldType));
			}
		}

		/// <summary>
		/// Loops over every enum value, so a cell is cleared whatever type it was set with.
		/// </summary>
		public void RemoveSetFarmField(int farmAreaId, int x, int y)
		{
			foreach (FarmAreaFieldType farmAreaFieldType in Enum.GetValues(typeof(FarmAreaFieldType)))
			{
				RemoveSetFarmField(farmAreaId, x, y, farmAreaFieldType);
			}
		}

		public void RemoveSetFarmField(int farmAreaId, int x, int y, FarmAreaFieldType farmAreaFieldType)
		{
			if (this.IsFarmFieldSet(farmAreaId, x, y, farmAreaFieldType))
			{
				this.setFarmAreaField.Remove(this.formatFarmFieldSetString(farmAreaId, x, y, farmAreaFieldType));
			}
		}

		public bool IsFarmFieldSet(int farmAreaId, int x, int y)
		{
			foreach (FarmAreaFieldType farmAreaFieldType in Enum.GetValues(typeof(FarmAreaFieldType)))
			{
				if (this.IsFarmFieldSet(farmAreaId, x, y, farmAreaFieldType))
				{
					return true;
				}
			}
			return false;
		}

		public bool IsFarmFieldSet(int farmAreaId, int x, int y, FarmAreaFieldType farmAreaFieldType)
		{
			string searchValue = this.formatFarmFieldSetString(farmAreaId, x, y, farmAreaFieldType);
			return this.setFarmAreaField.Exists((string value) => value.Equals(searchValue));
		}

		/// <summary>
		/// Drops all entries by replacing the list.
		/// </summary>
		public void Reset()
		{
			this.setFarmAreaField = new List<string>();
		}
	}
}
