// Stand-in for the Unity engine's script attributes (headless): serialization markers, RequireComponent, and the inspector-only attributes, which take their arguments and keep nothing.
using System;

namespace UnityEngine {
	public sealed class SerializeField : Attribute {
	}

	public sealed class HideInInspector : Attribute {
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0;

		public RequireComponent(Type requiredComponent) {
			m_Type0 = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute {
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) {
		}

		public AddComponentMenu(string menuName, int order) {
		}
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute {
		public ContextMenu(string itemName) {
		}
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true)]
	public abstract class PropertyAttribute : Attribute {
	}

	/// <summary>
	/// Drops min and max; Unity's RangeAttribute keeps them in public fields.
	/// </summary>
	public sealed class RangeAttribute : PropertyAttribute {
		public RangeAttribute(float min, float max) {
		}
	}

	public sealed class MultilineAttribute : PropertyAttribute {
		public MultilineAttribute(int lines) {
		}
	}

	public sealed class DelayedAttribute : PropertyAttribute {
	}

	/// <summary>
	/// Only converts to int; Unity's LayerMask also has a value property and converts from int.
	/// </summary>
	public struct LayerMask {
		int m_Mask;

		public static implicit operator int(LayerMask mask) {
			return mask.m_Mask;
		}
	}
}

namespace UnityEngine.Serialization {
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class FormerlySerializedAsAttribute : Attribute {
		public FormerlySerializedAsAttribute(string oldName) {
		}
	}
}
