// Stand-in for the Unity engine: Application (scene loads through the host's registered builders,
// Quit that saves PlayerPrefs and tells the host to stop).
namespace UnityEngine {

	public static class Application {
		/// <summary>Progress rises over about half a second of game time, then the scene loads and isDone is true.</summary>
		public static AsyncOperation LoadLevelAsync (string name) {
			return Runtime.LoadSceneAsync(name);
		}

		public static void Quit () {
			PlayerPrefs.Save();
			Runtime.quitRequested = true;
		}
	}
}
