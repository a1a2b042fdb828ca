using System;

/// <summary>
/// Array edits that return a new array and leave the one passed in untouched. A null array is
/// treated as empty.
/// </summary>
public static class bbArrayUtility<T>
{
	public static T[] Appended(T[] array, T item)
	{
		T[] result = array;
		Array.Resize(ref result, (array == null ? 0 : array.Length) + 1);
		result[result.Length - 1] = item;
		return result;
	}

	/// <summary>
	/// Appends the item unless that very object is already in the array, in which case the array
	/// itself is returned.
	/// </summary>
	public static T[] AppendedUniqueReference(T[] array, T item)
	{
		if (array != null && Array.Exists(array, a => object.ReferenceEquals(a, item)))
		{
			return array;
		}
		return Appended(array, item);
	}

	/// <summary>
	/// Every element that is this very object is left out.
	/// </summary>
	public static T[] RemovedReferences(T[] array, T item)
	{
		if (array == null)
		{
			return new T[0];
		}
		return Array.FindAll(array, a => !object.ReferenceEquals(a, item));
	}

	/// <summary>
	/// Leaves out count elements from index on.
	/// </summary>
	public static T[] Deleted(T[] array, int index, int count)
	{
		T[] result = new T[array.Length - count];
		Array.Copy(array, 0, result, 0, index);
		Array.Copy(array, index + count, result, index, array.Length - index - count);
		return result;
	}
}
