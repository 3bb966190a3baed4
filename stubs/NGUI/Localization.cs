// Replaces NGUI: Localization, UILocalize and the NGUITools helpers the scripts call.
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's strings, loaded on first use from Resources "Localization" (a TextAsset): one
/// `key = value` a line, `\n` in a value is a new line, blank lines and lines starting with `//`
/// are skipped, a later line wins over an earlier one with the same key.
/// </summary>
public class Localization {

	static Localization mInstance;

	Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	public static Localization instance {
		get {
			if(mInstance == null) {
				Localization loc = new Localization();
				TextAsset asset = Resources.Load("Localization") as TextAsset;
				if(asset != null) {
					loc.Load(asset.text);
				}
				mInstance = loc;
			}
			return mInstance;
		}
	}

	void Load (string text) {
		if(string.IsNullOrEmpty(text)) {
			return;
		}
		foreach(string raw in text.Split('\n')) {
			string line = raw.Trim().TrimStart('\uFEFF');
			if(line.Length == 0 || line.StartsWith("//")) {
				continue;
			}
			int eq = line.IndexOf('=');
			if(eq <= 0) {
				continue;
			}
			string key = line.Substring(0, eq).Trim();
			string value = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
			if(key.Length > 0) {
				mDictionary[key] = value;
			}
		}
	}

	/// <summary>The value for the key, or the key itself when there is no entry.</summary>
	public string Get (string key) {
		string value;
		if(key != null && mDictionary.TryGetValue(key, out value)) {
			return value;
		}
		return key;
	}
}

/// <summary>
/// Puts the localized value of `key` on the UILabel (or the sprite name of the UISprite) of its
/// object, in Start and again each time it is enabled after that. With no key, the label's text
/// at the first Localize is the key. For the label of a UIInput it sets the input's defaultText.
/// </summary>
public class UILocalize : MonoBehaviour {

	public string key;

	bool mStarted;

	protected void OnEnable () {
		if(mStarted) {
			Localize();
		}
	}

	protected void Start () {
		mStarted = true;
		Localize();
	}

	public virtual void Localize () {
		UIWidget w = GetComponent<UIWidget>();
		UILabel lbl = w as UILabel;
		UISprite sp = w as UISprite;

		if(string.IsNullOrEmpty(key) && lbl != null) {
			key = lbl.text;
		}
		if(string.IsNullOrEmpty(key)) {
			return;
		}
		string val = Localization.instance.Get(key);

		if(lbl != null) {
			UIInput input = NGUITools.FindInParents<UIInput>(lbl.gameObject);
			if(input != null && input.label == lbl) {
				input.defaultText = val;
			}
			else {
				lbl.text = val;
			}
		}
		else if(sp != null) {
			sp.spriteName = val;
		}
	}
}

public static class NGUITools {

	/// <summary>The first T on the object or on one of its parents, or null.</summary>
	public static T FindInParents<T> (GameObject go) where T : Component {
		if(go == null) {
			return null;
		}
		for(Transform t = go.transform; t != null; t = t.parent) {
			T comp = t.gameObject.GetComponent<T>();
			if(comp != null) {
				return comp;
			}
		}
		return null;
	}

	/// <summary>A random integer from min to max, both included.</summary>
	public static int RandomRange (int min, int max) {
		if(min >= max) {
			return min;
		}
		return Random.Range(min, max + 1);
	}
}
