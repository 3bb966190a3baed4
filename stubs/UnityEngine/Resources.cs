// Stand-in for the Unity engine: Resources.Load (prefabs the host registered, else text files from
// the Resources folder next to the program) and TextAsset.
using System;
using System.IO;

namespace UnityEngine {

	public static class Resources {
		public static Object Load (string path) {
			Object prefab = Runtime.LoadPrefab(path);
			if (prefab != null) return prefab;
			string file = FindFile(path);
			if (file == null) return null;
			// Any file found this way becomes a TextAsset of its text, unlike Unity, which loads
			// assets of their own kinds from the built Resources folders.
			TextAsset asset = new TextAsset(File.ReadAllText(file));
			asset.name = Path.GetFileName(path);
			return asset;
		}

		public static Object Load (string path, Type systemTypeInstance) {
			Object o = Load(path);
			return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}

		/// <summary>AppContext.BaseDirectory/Resources/&lt;path&gt;.&lt;any extension&gt; (or without one).</summary>
		static string FindFile (string path) {
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full);
			string stem = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			string exact = null;
			foreach (string f in Directory.GetFiles(dir)) {
				string fileName = Path.GetFileName(f);
				if (fileName == stem) exact = f;
				else if (Path.GetFileNameWithoutExtension(f) == stem && !f.EndsWith(".meta")) return f;
			}
			return exact;
		}
	}

	public class TextAsset : Object {
		readonly string _text;

		public TextAsset (string text) {
			_text = text ?? "";
		}

		public string text { get { return _text; } }
		public override string ToString () { return _text; }
	}
}
