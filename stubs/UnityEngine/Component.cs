// Stand-in for the Unity engine: Component (a part of a GameObject), Behaviour (a component that
// can be enabled) and Collider (kept as a plain switchable part; nothing collides here).
using System;

namespace UnityEngine {

	public class Component : Object {
		internal GameObject gameObjectRef;

		public GameObject gameObject {
			get { return gameObjectRef; }
			internal set { gameObjectRef = value; }
		}

		public Transform transform { get { return gameObjectRef != null ? gameObjectRef.transform : null; } }

		public override string name {
			get { return gameObjectRef != null ? gameObjectRef.name : base.name; }
			set { if (gameObjectRef != null) gameObjectRef.name = value; else base.name = value; }
		}

		public T GetComponent<T> () { return gameObjectRef.GetComponent<T>(); }
		public Component GetComponent (Type type) { return gameObjectRef.GetComponent(type); }
		public T GetComponentInChildren<T> () { return gameObjectRef.GetComponentInChildren<T>(); }
		public Component GetComponentInChildren (Type t) { return gameObjectRef.GetComponentInChildren(t); }
		public T[] GetComponentsInChildren<T> () { return gameObjectRef.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T> (bool includeInactive) { return gameObjectRef.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage (string methodName) { gameObjectRef.SendMessage(methodName); }
		public void SendMessage (string methodName, object value) { gameObjectRef.SendMessage(methodName, value); }
		public void SendMessage (string methodName, SendMessageOptions options) { gameObjectRef.SendMessage(methodName, options); }
		public void SendMessage (string methodName, object value, SendMessageOptions options) { gameObjectRef.SendMessage(methodName, value, options); }

		/// <summary>After Instantiate copied the fields: fixes what a field copy can't (overridden by engine parts).</summary>
		internal virtual void AfterClone (Component original) {
		}
	}

	public class Behaviour : Component {
		internal bool enabledFlag = true;

		public bool enabled {
			get { return enabledFlag; }
			set {
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (this is MonoBehaviour) Runtime.UpdateState((MonoBehaviour)this);
			}
		}
	}

	/// <summary>A collider: only its enabled switch matters here (NGUI hit tests check it).</summary>
	public class Collider : Component {
		public bool enabled = true;
	}
}
