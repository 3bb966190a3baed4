// Stand-in for the Unity engine: the base of every engine object, with Unity's "destroyed equals
// null" comparison, Destroy at the end of the frame, Instantiate and the object searches.
using System;

namespace UnityEngine {

	public class Object {
		static int nextId;
		internal int instanceId;
		internal bool destroyed;
		string _name = "";

		public Object () {
			instanceId = ++nextId;
		}

		public virtual string name {
			get { return _name; }
			set { _name = value ?? ""; }
		}

		internal static bool IsAlive (Object o) {
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator == (Object x, Object y) {
			bool xNull = !IsAlive(x), yNull = !IsAlive(y);
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator != (Object x, Object y) { return !(x == y); }

		public static implicit operator bool (Object exists) { return IsAlive(exists); }

		public override bool Equals (object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode () { return instanceId; }
		public override string ToString () { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Destroys the object at the end of the frame (a GameObject with its children and components).</summary>
		public static void Destroy (Object obj) {
			if (IsAlive(obj)) Runtime.QueueDestroy(obj, 0f);
		}

		public static void DestroyImmediate (Object obj) {
			if (IsAlive(obj)) Runtime.DestroyNow(obj);
		}

		/// <summary>Keeps the object's root when a scene is loaded.</summary>
		public static void DontDestroyOnLoad (Object target) {
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go == null) return;
			go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object FindObjectOfType (Type type) {
			foreach (Object o in Runtime.FindLive(type, true)) {
				return o;
			}
			return null;
		}

		public static Object[] FindObjectsOfType (Type type) {
			return Runtime.FindLive(type, false).ToArray();
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			return Cloner.Clone(original, position, rotation);
		}

		public static T Instantiate<T> (T original) where T : Object {
			return (T)Cloner.Clone(original, null, null);
		}

		/// <summary>A copy of a plain asset (material, mesh, texture...); overridden where a field needs a deep copy.</summary>
		internal virtual Object CloneAsset () {
			Object copy = (Object)MemberwiseClone();
			copy.SetNewId();
			return copy;
		}

		void SetNewId () {
			instanceId = ++nextId;
			destroyed = false;
		}
	}
}
