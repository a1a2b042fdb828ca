using System.Collections.Generic;

namespace bbToolkit.Collections
{
	/// <summary>
	/// Reusable scratch lists: Get hands out an empty list, Release empties it and keeps it for the
	/// next Get.
	/// </summary>
	public static class ListPool<T>
	{
		static readonly Stack<List<T>> _free = new Stack<List<T>>();

		public static List<T> Get()
		{
			return _free.Count > 0 ? _free.Pop() : new List<T>();
		}

		public static void Release(List<T> list)
		{
			list.Clear();
			_free.Push(list);
		}
	}
}
