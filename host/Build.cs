// The host's one generic helper for scene contents: it makes objects and sets the references a scene
// file would hold. A serialized reference that a component leaves empty gets an object of its own,
// named after the field, holding a component of the field's type; a [Serializable] member gets an
// instance filled the same way; lists and arrays start empty and strings empty, as the engine's
// serializer gives them; a component that its own object already holds is used first. A member
// named "menu" is made first and the other members go under it, so a menu hides what it shows.
// Objects registered with Share stand for every field of their type, or for every field of one name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Build
{
	static readonly Dictionary<object, Component> shared = new Dictionary<object, Component>();
	static int depth;

	public static void Share(Component component, string field = null)
	{
		shared[(object)field ?? component.GetType()] = component;
	}

	public static void ClearShared()
	{
		shared.Clear();
	}

	public static GameObject Object(string name, Transform parent, params Type[] components)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		foreach (Type type in components)
		{
			Component c = go.AddComponent(type);
			if (IsOwn(type) && depth < 6)
			{
				depth++;
				Fill(c, go.transform);
				depth--;
			}
		}
		return go;
	}

	// An image showing a sprite of that name, as a scene's art would.
	public static GameObject Picture(string name, Transform parent, string sprite)
	{
		Image image = Add<Image>(name, parent);
		image.sprite = new Sprite { name = sprite };
		return image.gameObject;
	}

	public static T Add<T>(string name, Transform parent) where T : Component
	{
		return Object(name, parent, typeof(T)).GetComponent<T>();
	}

	// A drawn object: a mesh renderer with a material of its own, and what else it holds.
	public static MeshRenderer Rendered(string name, Transform parent, params Type[] components)
	{
		var renderer = Object(name, parent, components).AddComponent<MeshRenderer>();
		renderer.sharedMaterial = new Material(Shader.Find("Standard")) { name = name };
		return renderer;
	}

	public static void Fill(object target, Transform under)
	{
		Fill(target, new Lazy<Transform>(() => under), new HashSet<object>());
	}

	static void Fill(object target, Lazy<Transform> under, HashSet<object> seen)
	{
		if (!seen.Add(target)) return;
		List<FieldInfo> fields = Serialized(target.GetType());
		FieldInfo menu = fields.Find(f => f.Name == "menu" && f.FieldType == typeof(GameObject));
		if (menu != null)
		{
			if (Missing(menu.GetValue(target))) menu.SetValue(target, Object("menu", under.Value));
			Transform inside = ((GameObject)menu.GetValue(target)).transform;
			under = new Lazy<Transform>(() => inside);
		}
		foreach (FieldInfo f in fields)
		{
			object value = f.GetValue(target);
			Type type = f.FieldType;
			if (Missing(value))
			{
				Component own = target is Component c && typeof(Component).IsAssignableFrom(type) && !typeof(Transform).IsAssignableFrom(type) ? c.GetComponent(type) : null;
				Component named;
				if (own == null && shared.TryGetValue(f.Name, out named) && type.IsInstanceOfType(named)) own = named;
				value = own != null ? own : Make(f.Name, type, under);
				if (value != null) f.SetValue(target, value);
			}
			string name = f.Name;
			Lazy<Transform> parent = new Lazy<Transform>(() => Object(name, under.Value).transform);
			if (value != null && !(value is UnityEngine.Object) && IsOwn(value.GetType()))
			{
				Fill(value, parent, seen);
			}
			else if (value is IList list && !(value is string))
			{
				foreach (object item in list)
				{
					if (item != null && !(item is UnityEngine.Object) && IsOwn(item.GetType())) Fill(item, parent, seen);
				}
			}
		}
	}

	static object Make(string name, Type type, Lazy<Transform> under)
	{
		if (type == typeof(string)) return string.Empty;
		if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
		if (type == typeof(GameObject)) return Object(name, under.Value);
		if (type == typeof(Transform)) return Object(name, under.Value).transform;
		if (type == typeof(RectTransform)) return Object(name, under.Value, typeof(RectTransform)).transform;
		if (typeof(Component).IsAssignableFrom(type))
		{
			Component found;
			if (shared.TryGetValue(type, out found)) return found;
			if (type == typeof(Graphic) || type == typeof(MaskableGraphic)) type = typeof(Image);
			if (type.IsAbstract) return null;
			return Object(name, under.Value, type).GetComponent(type);
		}
		if (type.IsClass && IsOwn(type) && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null && !type.IsAbstract)
		{
			return Activator.CreateInstance(type);
		}
		return null;
	}

	static bool Missing(object value)
	{
		return value == null || (value is UnityEngine.Object o && o == null);
	}

	static bool IsOwn(Type type)
	{
		return type.Assembly == typeof(Arena).Assembly;
	}

	static List<FieldInfo> Serialized(Type type)
	{
		var list = new List<FieldInfo>();
		for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
				if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
			}
		}
		return list;
	}
}
