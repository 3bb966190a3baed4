// Stand-in for the Unity engine: Input (keys the host presses for one frame, the host's tilt).
namespace UnityEngine {

	public enum KeyCode {
		None = 0,
		Escape = 27,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Menu = 319
	}

	public static class Input {
		public static Vector3 acceleration { get { return Runtime.acceleration; } }

		/// <summary>True during the one frame after the host pressed the key.</summary>
		public static bool GetKeyDown (KeyCode key) { return Runtime.KeyDown(key); }
	}
}
