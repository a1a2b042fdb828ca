using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pooled instances of the registry's prefabs. Prefetch takes a free instance of the prefab (or
/// makes one) and returns a builder for it; Spawn places and activates it and calls OnSpawn of
/// its ISpawnable components. Recycle calls their OnRecycle, stops the instance's tweens,
/// deactivates it and keeps it for the next Prefetch of that prefab. Pooled instances stay where
/// they are in the hierarchy, so they go when their parent or scene goes.
/// </summary>
public static class ObjectFactory
{
	static readonly Dictionary<GameObject, GameObject> _prefabOf = new Dictionary<GameObject, GameObject>();
	static readonly Dictionary<GameObject, Stack<GameObject>> _free = new Dictionary<GameObject, Stack<GameObject>>();

	public static ObjectFactoryHandle Prefetch(string prototypeName)
	{
		return Prefetch(prototypeName, 0);
	}

	/// <summary>
	/// A negative variant picks one of the type's variants at random.
	/// </summary>
	public static ObjectFactoryHandle Prefetch(string prototypeName, int variant)
	{
		GameObject prefab = ObjectRegistry.FindPrefab(prototypeName, variant);
		GameObject instance = null;
		Stack<GameObject> free;
		if (_free.TryGetValue(prefab, out free))
		{
			while (instance == null && free.Count > 0)
			{
				instance = free.Pop();
			}
		}
		if (instance == null)
		{
			instance = Object.Instantiate(prefab);
			_prefabOf[instance] = prefab;
		}
		return new ObjectFactoryHandle(instance);
	}

	/// <summary>
	/// An object the factory did not make is destroyed.
	/// </summary>
	public static void Recycle(GameObject instance)
	{
		GameObject prefab;
		if (!_prefabOf.TryGetValue(instance, out prefab))
		{
			Object.Destroy(instance);
			return;
		}
		foreach (ISpawnable spawnable in instance.GetComponentsInChildren<ISpawnable>(true))
		{
			spawnable.OnRecycle();
		}
		BBJuice.StopAll(instance);
		instance.SetActive(false);
		Stack<GameObject> free;
		if (!_free.TryGetValue(prefab, out free))
		{
			free = new Stack<GameObject>();
			_free.Add(prefab, free);
		}
		free.Push(instance);
	}
}
