using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The project's prefabs by type: each entry names a type and lists its variant prefabs, and a
/// variant's name is its prefab's name. The registry that was enabled last (a scene hands it in
/// by referencing it) is the one the static methods and the ObjectFactory use.
/// </summary>
public class ObjectRegistry : ScriptableObject
{
	[Serializable]
	public class Entry
	{
		public string type;
		public List<GameObject> variants = new List<GameObject>();
	}

	public List<Entry> entries = new List<Entry>();

	static ObjectRegistry _current;

	void OnEnable()
	{
		_current = this;
	}

	/// <summary>
	/// Null when the type is unknown or has no such variant.
	/// </summary>
	public static GameObject GetPrefab(string type, int variant)
	{
		Entry entry = FindEntry(type);
		return entry != null && variant >= 0 && variant < entry.variants.Count ? entry.variants[variant] : null;
	}

	/// <summary>
	/// The names of the type's variants, by variant index; empty for an unknown type.
	/// </summary>
	public static List<string> GetVariantNames(string type)
	{
		Entry entry = FindEntry(type);
		return entry == null ? new List<string>() : entry.variants.ConvertAll(v => v.name);
	}

	/// <summary>
	/// A new copy of the first variant of the named type (or of the prefab of that name), not
	/// pooled.
	/// </summary>
	public static GameObject Spawn(string name)
	{
		return Instantiate(FindPrefab(name, 0));
	}

	/// <summary>
	/// The prefab for a name: the given variant of the type of that name (a negative variant
	/// picks one at random), or else the variant prefab that has that name.
	/// </summary>
	internal static GameObject FindPrefab(string name, int variant)
	{
		Entry entry = FindEntry(name);
		if (entry != null && entry.variants.Count > 0)
		{
			return entry.variants[variant < 0 ? UnityEngine.Random.Range(0, entry.variants.Count) : variant];
		}
		if (_current != null)
		{
			foreach (Entry e in _current.entries)
			{
				GameObject prefab = e.variants.Find(v => v != null && v.name == name);
				if (prefab != null)
				{
					return prefab;
				}
			}
		}
		throw new ArgumentException("ObjectRegistry has no prefab named '" + name + "'");
	}

	static Entry FindEntry(string type)
	{
		return _current == null ? null : _current.entries.Find(e => e.type == type);
	}
}
