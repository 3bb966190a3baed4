// Stand-in for the Unity engine: Debug (messages go to stderr, quietly, so stdout stays the
// host's) and Gizmos; drawing helpers do nothing outside the editor.
using System;

namespace UnityEngine {

	public static class Debug {
		public static void Log (object message) { Console.Error.WriteLine(message); }
		public static void LogWarning (object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError (object message) { Console.Error.WriteLine("Error: " + message); }

		public static void DrawLine (Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay (Vector3 start, Vector3 dir, Color color, float duration) { }
	}

	public static class Gizmos {
		public static void DrawIcon (Vector3 center, string name) { }
		public static void DrawLine (Vector3 from, Vector3 to) { }
		public static void DrawRay (Vector3 from, Vector3 direction) { }
	}
}
