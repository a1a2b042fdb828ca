// Stand-in for the Unity engine's serialization as Instantiate uses it (headless): serialized fields, hierarchy clones with references remapped into the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	internal static class Cloner {
		const int MaxDepth = 10;
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

		internal static FieldInfo[] SerializedFields(Type type) {
			if (!fields.TryGetValue(type, out FieldInfo[] found)) {
				var list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(Declared)) {
						if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
						if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
					}
				}
				found = list.ToArray();
				fields[type] = found;
			}
			return found;
		}

		internal static object New(Type type) {
			if (type.IsValueType || type.GetConstructor(Declared, null, Type.EmptyTypes, null) != null) return Activator.CreateInstance(type, true);
			object o = RuntimeHelpers.GetUninitializedObject(type);
			if (o is Object u) u.Init();
			return o;
		}

		internal static Object Clone(Object original, Transform parent) {
			if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.go;
			if (source is not null) return CloneHierarchy(original, source, parent);
			if (original is ScriptableObject so) {
				var copy = (ScriptableObject)New(so.GetType());
				CopyFields(so, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [so] = copy });
				copy.m_Name = so.m_Name + "(Clone)";
				Lifecycle.AwakeAsset(copy);
				return copy;
			}
			Object shallow = original.ShallowClone();
			shallow.m_Name = original.m_Name + "(Clone)";
			return shallow;
		}

		static Object CloneHierarchy(Object original, GameObject source, Transform parent) {
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			Lifecycle.BeginDefer();
			try {
				GameObject root = CopyTree(source, map, pairs);
				root.m_Name = source.m_Name + "(Clone)";
				foreach (KeyValuePair<Component, Component> pair in pairs) CopyFields(pair.Key, pair.Value, map);
				if (parent is not null) root.t.SetParent(parent, false);
				return (Object)map[original];
			} finally {
				Lifecycle.EndDefer();
			}
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs) {
			var g = new GameObject(source.t.GetType(), source.m_Name);
			g.activeSelfFlag = source.activeSelfFlag;
			g.tag = source.tag;
			g.t.CopyFrom(source.t);
			map[source] = g;
			map[source.t] = g.t;
			foreach (Component c in source.components) {
				if (c is Transform) continue;
				Component d = g.Add(c.GetType(), false);
				if (c is Behaviour b) ((Behaviour)d).enabledFlag = b.enabledFlag;
				map[c] = d;
				pairs.Add(new KeyValuePair<Component, Component>(c, d));
			}
			foreach (Transform child in source.t.children) {
				GameObject copy = CopyTree(child.go, map, pairs);
				copy.t.parentT = g.t;
				g.t.children.Add(copy.t);
			}
			return g;
		}

		static void CopyFields(object source, object target, Dictionary<object, object> map) {
			foreach (FieldInfo f in SerializedFields(source.GetType())) f.SetValue(target, CopyValue(f.GetValue(source), map, 0));
		}

		static object CopyValue(object value, Dictionary<object, object> map, int depth) {
			// A null field stays null in the clone; Unity's serializer would give a field of a
			// serializable class a new instance instead.
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
			Type type = value.GetType();
			// A delegate is shared with the clone; Unity does not serialize delegate fields.
			if (type.IsValueType || value is string || value is Delegate) return value;
			if (depth >= MaxDepth) return null;
			if (value is Array array) {
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				var list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
				return list;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !IsFramework(type)) {
				object copy = New(type);
				foreach (FieldInfo f in SerializedFields(type)) f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
				return copy;
			}
			// Any other object, such as one of a class without Serializable, is shared by
			// reference; Unity does not serialize such a field, so its clone would not get this
			// value.
			return value;
		}

		internal static bool IsFramework(Type type) {
			return type.Assembly == typeof(object).Assembly || (type.Namespace ?? "").StartsWith("System", StringComparison.Ordinal);
		}
	}
}
