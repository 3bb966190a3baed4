// Stand-in for the Unity engine: Transform, the position, rotation and scale of an object relative
// to its parent, composed through the parents into world space; also the list of children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public enum Space {
		World = 0,
		Self = 1
	}

	public class Transform : Component, IEnumerable {
		internal Transform parentRef;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 _localPosition = Vector3.zero;
		Quaternion _localRotation = Quaternion.identity;
		Vector3 _localScale = Vector3.one;

		internal Transform () {
		}

		public Vector3 localPosition {
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Quaternion localRotation {
			get { return _localRotation; }
			set { _localRotation = Quaternion.Normalize(value); }
		}

		public Vector3 localScale {
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Vector3 position {
			get { return parentRef == null ? _localPosition : parentRef.TransformPoint(_localPosition); }
			set { _localPosition = parentRef == null ? value : parentRef.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentRef == null ? _localRotation : parentRef.rotation * _localRotation; }
			set {
				_localRotation = Quaternion.Normalize(parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value);
			}
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale {
			get { return parentRef == null ? _localScale : Vector3.Scale(parentRef.lossyScale, _localScale); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Transform parent {
			get { return parentRef; }
			set { SetParent(value, true); }
		}

		public Transform root {
			get {
				Transform t = this;
				while (t.parentRef != null) t = t.parentRef;
				return t;
			}
		}

		/// <summary>Moves under p (null: a root); with worldPositionStays the world position, rotation and scale are kept.</summary>
		public void SetParent (Transform p, bool worldPositionStays) {
			if (ReferenceEquals(p, parentRef)) return;
			for (Transform t = p; t != null; t = t.parentRef) {
				if (t == this) return;
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if (parentRef != null) parentRef.children.Remove(this);
			parentRef = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (gameObject != null) {
				if (p != null && p.gameObject.isAsset) Runtime.MarkAsset(gameObject);
				Runtime.RefreshHierarchy(gameObject);
			}
		}

		static float Div (float a, float b) { return b == 0f ? a : a / b; }

		/// <summary>The direct child of that name, or the descendant at "a/b/c".</summary>
		public Transform Find (string n) {
			Transform t = this;
			foreach (string part in n.Split('/')) {
				Transform next = null;
				foreach (Transform c in t.children) {
					if (c.name == part) {
						next = c;
						break;
					}
				}
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild (string n) { return Find(n); }

		public IEnumerator GetEnumerator () {
			// The children are copied before enumeration, so adding or removing children inside
			// the loop does not change what it visits, unlike Unity, whose enumerator reads the
			// live child list by index.
			return children.ToArray().GetEnumerator();
		}

		public Vector3 TransformPoint (Vector3 p) {
			Vector3 q = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
			return parentRef == null ? q : parentRef.TransformPoint(q);
		}

		public Vector3 InverseTransformPoint (Vector3 p) {
			Vector3 q = parentRef == null ? p : parentRef.InverseTransformPoint(p);
			q = Quaternion.Inverse(_localRotation) * (q - _localPosition);
			return new Vector3(Div(q.x, _localScale.x), Div(q.y, _localScale.y), Div(q.z, _localScale.z));
		}

		public void Translate (Vector3 translation) { Translate(translation, Space.Self); }

		public void Translate (Vector3 translation, Space relativeTo) {
			if (relativeTo == Space.World) position += translation;
			else position += rotation * translation;
		}

		public void Rotate (Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

		public void Rotate (Vector3 axis, float angle, Space relativeTo) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) localRotation = _localRotation * q;
			else rotation = q * rotation;
		}

		public void RotateAround (Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt (Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt (Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt (Vector3 worldPosition, Vector3 worldUp) {
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		/// <summary>Copies local position, rotation and scale (used by Instantiate).</summary>
		internal void CopyLocal (Transform from) {
			_localPosition = from._localPosition;
			_localRotation = from._localRotation;
			_localScale = from._localScale;
		}
	}
}
