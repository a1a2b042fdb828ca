// Stand-in for the Unity engine's script attributes (headless): serialization markers, RequireComponent, and the inspector-only attributes, which carry their arguments only.
using System;

namespace UnityEngine {
	public sealed class SerializeField : Attribute {
	}

	public sealed class HideInInspector : Attribute {
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0;
		public Type m_Type1;
		public Type m_Type2;

		public RequireComponent(Type requiredComponent) {
			m_Type0 = requiredComponent;
		}

		public RequireComponent(Type requiredComponent, Type requiredComponent2) {
			m_Type0 = requiredComponent;
			m_Type1 = requiredComponent2;
		}

		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) {
			m_Type0 = requiredComponent;
			m_Type1 = requiredComponent2;
			m_Type2 = requiredComponent3;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute {
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute {
		public string componentMenu { get; }
		public int componentOrder { get; }

		public AddComponentMenu(string menuName) {
			componentMenu = menuName;
		}

		public AddComponentMenu(string menuName, int order) {
			componentMenu = menuName;
			componentOrder = order;
		}
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute {
		public readonly string menuItem;

		public ContextMenu(string itemName) {
			menuItem = itemName;
		}
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true)]
	public abstract class PropertyAttribute : Attribute {
	}

	public sealed class RangeAttribute : PropertyAttribute {
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float min, float max) {
			this.min = min;
			this.max = max;
		}
	}

	public sealed class MultilineAttribute : PropertyAttribute {
		public readonly int lines;

		public MultilineAttribute(int lines) {
			this.lines = lines;
		}
	}

	public sealed class DelayedAttribute : PropertyAttribute {
	}

	public struct LayerMask {
		int m_Mask;

		public int value {
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static implicit operator int(LayerMask mask) {
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal) {
			return new LayerMask { m_Mask = intVal };
		}
	}
}

namespace UnityEngine.Serialization {
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class FormerlySerializedAsAttribute : Attribute {
		public string oldName { get; }

		public FormerlySerializedAsAttribute(string oldName) {
			this.oldName = oldName;
		}
	}
}
