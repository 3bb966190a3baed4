// Stand-in for the Unity engine: what Instantiate does. It copies an object with its children and
// components as Unity's serialization would: public and [SerializeField] fields are copied (lists,
// arrays and [Serializable] classes deeply), references into the original hierarchy point into
// the copy, everything else keeps its initialiser.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {

	static class Cloner {
		static readonly Assembly engine = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> componentFields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, FieldInfo[]> plainFields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, bool> serializable = new Dictionary<Type, bool>();

		internal static Object Clone (Object original, Vector3? position, Quaternion? rotation) {
			if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (source == null && original is Component) source = ((Component)original).gameObject;
			if (source == null) {
				Object copy = original.CloneAsset();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> originals = new List<Component>();
			GameObject root;
			Runtime.BeginClone();
			try {
				root = CloneTree(source, null, map, originals);
				root.name = source.name + "(Clone)";
				if (position.HasValue) root.transform.position = position.Value;
				if (rotation.HasValue) root.transform.rotation = rotation.Value;
				foreach (Component c in originals) {
					Component copy = (Component)map[c];
					CopyFields(c, copy, map);
					copy.AfterClone(c);
				}
			} finally {
				Runtime.EndClone();
			}
			Runtime.RefreshHierarchy(root);
			return map[original];
		}

		static GameObject CloneTree (GameObject src, GameObject parent, Dictionary<Object, Object> map, List<Component> originals) {
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.activeSelfFlag = src.activeSelfFlag;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.CopyLocal(src.transform);
			if (parent != null) {
				go.transform.parentRef = parent.transform;
				parent.transform.children.Add(go.transform);
			}
			foreach (Component c in src.components) {
				if (c is Transform) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
				originals.Add(c);
				Runtime.ComponentAdded(copy);
			}
			foreach (Transform child in src.transform.children) CloneTree(child.gameObject, go, map, originals);
			return go;
		}

		static void CopyFields (Component from, Component to, Dictionary<Object, Object> map) {
			foreach (FieldInfo f in ComponentFields(from.GetType())) {
				f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
			}
		}

		/// <summary>The fields a copy takes: the script's serialized fields, all data fields of engine parts, Behaviour.enabled.</summary>
		static FieldInfo[] ComponentFields (Type type) {
			FieldInfo[] fields;
			if (componentFields.TryGetValue(type, out fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType) {
				if (t == typeof(Component) || t == typeof(MonoBehaviour) || t == typeof(Transform)) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (t == typeof(Behaviour)) {
						if (f.Name == "enabledFlag") list.Add(f);
					} else if (t.Assembly == engine) {
						if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)) list.Add(f);
					} else if (IsSerializedField(f)) {
						list.Add(f);
					}
				}
			}
			fields = list.ToArray();
			componentFields[type] = fields;
			return fields;
		}

		static bool IsSerializedField (FieldInfo f) {
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			return IsSerializable(f.FieldType);
		}

		static bool IsSerializable (Type t) {
			bool result;
			if (serializable.TryGetValue(t, out result)) return result;
			serializable[t] = false; // guards against recursion
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) {
				result = true;
			} else if (typeof(Object).IsAssignableFrom(t)) {
				result = true;
			} else if (t.IsArray) {
				result = t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			} else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				// Nested lists and arrays of lists count as serializable here; Unity's serializer
				// does not support such nested collections and leaves them out.
				result = IsSerializable(t.GetGenericArguments()[0]);
			} else if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t == typeof(object)) {
				result = false;
			} else {
				result = t.IsDefined(typeof(SerializableAttribute), false);
			}
			serializable[t] = result;
			return result;
		}

		static object CopyValue (object value, Dictionary<Object, Object> map, int depth) {
			// A null field of a [Serializable] class type stays null in the copy here; Unity's
			// serializer gives such a field a new instance.
			if (value == null) return null;
			Object uo = value as Object;
			if (uo != null) {
				Object mapped;
				return map.TryGetValue(uo, out mapped) ? mapped : uo;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || value is decimal) return value;
			if (t.IsArray) {
				Array src = (Array)value;
				Array copy = Array.CreateInstance(t.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) copy.SetValue(CopyValue(src.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList src = (IList)value;
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in src) copy.Add(CopyValue(item, map, depth + 1));
				return copy;
			}
			if (!IsSerializable(t) || t.Assembly == engine && t.IsValueType) return value;
			if (depth > 10) return null;
			object obj;
			if (t.IsValueType) {
				obj = value; // already a boxed copy
			} else if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) {
				obj = Activator.CreateInstance(t, true);
			} else {
				obj = RuntimeHelpers.GetUninitializedObject(t);
			}
			foreach (FieldInfo f in PlainFields(t)) {
				f.SetValue(obj, CopyValue(f.GetValue(value), map, depth + 1));
			}
			return obj;
		}

		/// <summary>The serialized fields of a [Serializable] class (all data fields for the engine's own).</summary>
		static FieldInfo[] PlainFields (Type type) {
			FieldInfo[] fields;
			if (plainFields.TryGetValue(type, out fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (t.Assembly == engine ? !f.IsDefined(typeof(NonSerializedAttribute), false) : IsSerializedField(f)) list.Add(f);
				}
			}
			fields = list.ToArray();
			plainFields[type] = fields;
			return fields;
		}
	}
}
