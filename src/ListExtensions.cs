using System.Collections.Generic;

public static class ListExtensions
{
	/// <summary>
	/// Sets every element of the list to value.
	/// </summary>
	public static void Fill<T>(this List<T> list, T value)
	{
		for (int i = 0; i < list.Count; i++)
		{
			list[i] = value;
		}
	}

	/// <summary>
	/// Makes the list hold exactly count copies of value.
	/// </summary>
	public static void Fill<T>(this List<T> list, T value, int count)
	{
		list.Clear();
		for (int i = 0; i < count; i++)
		{
			list.Add(value);
		}
	}
}
