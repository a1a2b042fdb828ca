using UnityEngine;

/// <summary>
/// The one scene object of type T, found on first use and again whenever the found one has been
/// destroyed.
/// </summary>
public static class GlobalObject<T> where T : Object
{
	static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = Object.FindObjectOfType<T>();
			}
			return _instance;
		}
	}
}
