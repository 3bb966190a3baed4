using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// What a Unity scene file would hold, made in code: blank objects with only the components that
/// the scripts look up. Art is blank.
/// </summary>
public static class Build {

	public static GameObject Obj(string name, GameObject parent = null) {
		GameObject go = new GameObject();
		go.name = name;
		if(parent != null) {
			go.transform.parent = parent.transform;
		}
		return go;
	}

	/// <summary>A child object named name holding a new T.</summary>
	public static T Add<T>(GameObject parent, string name) where T : Component {
		return Obj(name, parent).AddComponent<T>();
	}

	public static UILabel Label(GameObject parent, string name, string text = "") {
		UILabel label = Add<UILabel>(parent, name);
		label.text = text;
		return label;
	}

	public static UISprite Sprite(GameObject parent, string name, string spriteName = "") {
		UISprite sprite = Add<UISprite>(parent, name);
		sprite.spriteName = spriteName;
		return sprite;
	}

	public static UISlider Slider(GameObject parent, string name) {
		return Add<UISlider>(parent, name);
	}

	/// <summary>A MenuBtn with a collider; a non-null param is its string inspector parameter.</summary>
	public static MenuBtn Btn(GameObject parent, string name, MenuBtnType type, string param = null, MenuBtnPrmType prmType = MenuBtnPrmType._string) {
		GameObject go = Obj(name, parent);
		go.AddComponent<Collider>();
		MenuBtn btn = go.AddComponent<MenuBtn>();
		btn.type = type;
		if(param != null) {
			btn.hasParameterFromInspector = true;
			btn.parameterFromInspector = param;
			btn.parameterFromInspectorType = prmType;
		}
		return btn;
	}

	/// <summary>A view panel: a UIViewComponent shown while one of its views is open.</summary>
	public static UIViewComponent Panel(GameObject parent, string name, params UIViewType[] views) {
		UIViewComponent panel = Add<UIViewComponent>(parent, name);
		panel.belongsView = new List<UIViewType>(views);
		panel.onTweens = new TweenPlayer[0];
		panel.offTweens = new TweenPlayer[0];
		panel.onObjects = new GameObject[0];
		panel.offObjects = new GameObject[0];
		return panel;
	}

	/// <summary>
	/// Does what Unity's scene loading does for serialized fields: a public or [SerializeField]
	/// field of a MonoBehaviour that holds a string, an array, a List or a [Serializable] plain class
	/// is never null after load (empty string, empty array or list, a new instance). Fills the null
	/// ones of every MonoBehaviour under the roots made since `before` was taken.
	/// </summary>
	public static void FillSerialized(HashSet<GameObject> before) {
		foreach(GameObject root in Runtime.Roots()) {
			if(!before.Contains(root)) {
				FillSerialized(root);
			}
		}
	}

	public static void FillSerialized(GameObject root) {
		foreach(MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true)) {
			FillFields(mb, new List<System.Type>());
		}
	}

	static void FillFields(object target, List<System.Type> outer) {
		const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
		outer.Add(target.GetType());
		for(System.Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType) {
			foreach(System.Reflection.FieldInfo f in t.GetFields(flags | System.Reflection.BindingFlags.DeclaredOnly)) {
				if(f.IsInitOnly || f.IsLiteral || f.IsNotSerialized || !IsSerializedField(f) || f.GetValue(target) != null) {
					continue;
				}
				System.Type ft = f.FieldType;
				if(ft == typeof(string)) {
					f.SetValue(target, "");
				}
				else if(ft.IsArray && ft.GetArrayRank() == 1) {
					f.SetValue(target, System.Array.CreateInstance(ft.GetElementType(), 0));
				}
				else if(ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) {
					f.SetValue(target, System.Activator.CreateInstance(ft));
				}
				else if(ft.IsClass && !ft.IsAbstract && !ft.IsGenericType && ft.IsSerializable && ft.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(ft)
				        && !typeof(System.Delegate).IsAssignableFrom(ft) && ft.GetConstructor(System.Type.EmptyTypes) != null
				        && !outer.Contains(ft) && outer.Count < 4) {
					object value = System.Activator.CreateInstance(ft);
					FillFields(value, outer);
					f.SetValue(target, value);
				}
			}
		}
		outer.RemoveAt(outer.Count - 1);
	}

	static bool IsSerializedField(System.Reflection.FieldInfo f) {
		if(f.IsPublic) {
			return true;
		}
		foreach(object a in f.GetCustomAttributes(true)) {
			if(a.GetType().Name == "SerializeField") {
				return true;
			}
		}
		return false;
	}
}
