// Stand-in for the Unity engine: GameObject, a named holder of components with a Transform,
// active or not by itself and through its parents.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool isAsset;
		internal bool keepOnLoad;
		Transform _transform;

		/// <summary>
		/// Any string is stored as the tag in this stub, unlike Unity, which throws for a tag not
		/// defined in the tag manager.
		/// </summary>
		public string tag = "Untagged";

		public GameObject () : this("New Game Object") {
		}

		public GameObject (string name) {
			this.name = name;
			_transform = new Transform();
			_transform.gameObject = this;
			components.Add(_transform);
			Runtime.RegisterObject(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeSelfFlag; } }

		public bool activeInHierarchy {
			get {
				// A destroyed object reads as inactive in this stub, whereas Unity throws a
				// MissingReferenceException when a destroyed GameObject is accessed.
				if (destroyed) return false;
				for (Transform t = _transform; t != null; t = t.parent) {
					if (!t.gameObject.activeSelfFlag) return false;
				}
				return true;
			}
		}

		public void SetActive (bool value) {
			if (activeSelfFlag == value) return;
			activeSelfFlag = value;
			Runtime.RefreshHierarchy(this);
		}

		public T AddComponent<T> () where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent (Type componentType) {
			if (componentType == typeof(Transform)) return _transform;
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			components.Add(c);
			Runtime.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T> () {
			foreach (Component c in components) {
				if (c is T) return (T)(object)c;
			}
			return default(T);
		}

		public Component GetComponent (Type type) {
			foreach (Component c in components) {
				if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T GetComponentInChildren<T> () {
			List<T> list = new List<T>();
			Collect(this, typeof(T), false, list, true);
			return list.Count > 0 ? list[0] : default(T);
		}

		public Component GetComponentInChildren (Type type) {
			List<Component> list = new List<Component>();
			Collect(this, type, false, list, true);
			return list.Count > 0 ? list[0] : null;
		}

		public T[] GetComponentsInChildren<T> () {
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T> (bool includeInactive) {
			List<T> list = new List<T>();
			Collect(this, typeof(T), includeInactive, list, false);
			return list.ToArray();
		}

		/// <summary>Depth first, this object first; inactive objects (and what is below them) only when asked.</summary>
		static bool Collect<T> (GameObject go, Type type, bool includeInactive, List<T> into, bool firstOnly) {
			if (!includeInactive && !go.activeInHierarchy) return false;
			foreach (Component c in go.components) {
				if (type.IsInstanceOfType(c)) {
					into.Add((T)(object)c);
					if (firstOnly) return true;
				}
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				if (Collect(child.gameObject, type, includeInactive, into, firstOnly) && firstOnly) return true;
			}
			return false;
		}

		public void SendMessage (string methodName) {
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage (string methodName, object value) {
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage (string methodName, SendMessageOptions options) {
			SendMessage(methodName, null, options);
		}

		/// <summary>Calls the method of that name on every MonoBehaviour of this object.</summary>
		public void SendMessage (string methodName, object value, SendMessageOptions options) {
			bool received = false;
			foreach (Component c in components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && IsAlive(mb) && Runtime.SendTo(mb, methodName, value)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}
	}

	public enum SendMessageOptions {
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
