/*
 * Base of the save sections: subclasses override CheckValues to repair loaded data, using the
 * CheckArray helpers for missing or short arrays.
 */
using System;

[Serializable]
public class SaveDataBase
{
	public virtual void CheckValues()
	{
	}

	/// <summary>
	/// Grows a null or short array to length, keeping old entries; then fills each null entry with
	/// value.
	/// </summary>
	protected static int_z[] CheckArray(int_z[] array, int length, int value)
	{
		if (array == null || array.Length < length)
		{
			int_z[] result = new int_z[length];
			if (array != null)
			{
				Array.Copy(array, result, array.Length);
			}
			array = result;
		}
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] == null)
			{
				array[i] = new int_z(value);
			}
		}
		return array;
	}

	protected static bool[] CheckArray(bool[] array, int length)
	{
		if (array == null || array.Length < length)
		{
			bool[] result = new bool[length];
			if (array != null)
			{
				Array.Copy(array, result, array.Length);
			}
			array = result;
		}
		return array;
	}
}
