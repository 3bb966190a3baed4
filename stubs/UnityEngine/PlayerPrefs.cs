// Stand-in for the Unity engine: PlayerPrefs kept in one text file, named by the environment
// variable UNITY_PLAYERPREFS (default <LocalApplicationData>/endless-runner/PlayerPrefs.txt);
// loaded on first use, written by Save() and by Application.Quit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine {

	public static class PlayerPrefs {
		static Dictionary<string, string> values;
		static string loadedPath;

		static string path {
			get {
				string p = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
				if (string.IsNullOrEmpty(p)) {
					p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "endless-runner", "PlayerPrefs.txt");
				}
				return p;
			}
		}

		static Dictionary<string, string> Values {
			get {
				if (values == null) Load();
				return values;
			}
		}

		/// <summary>Drops what is in memory and reads the file again (Runtime.Reset does this).</summary>
		internal static void Reload () {
			values = null;
		}

		static void Load () {
			values = new Dictionary<string, string>();
			loadedPath = path;
			if (!File.Exists(loadedPath)) return;
			foreach (string line in File.ReadAllLines(loadedPath, Encoding.UTF8)) {
				int tab = line.IndexOf('\t');
				if (tab <= 0) continue;
				values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
			}
		}

		public static void Save () {
			if (values == null) return;
			string p = loadedPath ?? path;
			string dir = Path.GetDirectoryName(p);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			StringBuilder sb = new StringBuilder();
			List<string> keys = new List<string>(values.Keys);
			keys.Sort(StringComparer.Ordinal);
			// Unlike Unity, which keeps prefs in platform storage such as the Windows registry,
			// this writes one line per key in ordinal key order: the escaped key, a tab, then the
			// escaped value, to the file that was loaded.
			foreach (string k in keys) sb.Append(Escape(k)).Append('\t').Append(Escape(values[k])).Append('\n');
			File.WriteAllText(p, sb.ToString(), new UTF8Encoding(false));
		}

		public static bool HasKey (string key) { return Values.ContainsKey(key); }
		public static void DeleteKey (string key) { Values.Remove(key); }
		public static void SetString (string key, string value) { Values[key] = value ?? ""; }

		/// <summary>The value, or "" when the key is missing.</summary>
		public static string GetString (string key) {
			string v;
			return Values.TryGetValue(key, out v) ? v : "";
		}

		static string Escape (string s) {
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape (string s) {
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) {
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				} else {
					sb.Append(c);
				}
			}
			return sb.ToString();
		}
	}
}
