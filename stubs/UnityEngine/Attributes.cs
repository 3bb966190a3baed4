// Stand-in for the Unity engine: the attributes scripts carry. SerializeField makes Instantiate copy
// a non-public field; the others only matter to the editor.
using System;

namespace UnityEngine {

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : System.Attribute {
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : System.Attribute {
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : System.Attribute {
		public readonly string componentMenu;

		public AddComponentMenu (string menuName) { componentMenu = menuName; }
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : System.Attribute {
		public readonly string menuItem;

		public ContextMenu (string itemName) { menuItem = itemName; }
	}
}

namespace UnityEngine.Serialization {

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class FormerlySerializedAsAttribute : System.Attribute {
		public readonly string oldName;

		public FormerlySerializedAsAttribute (string oldName) { this.oldName = oldName; }
	}
}
