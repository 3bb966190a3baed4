// Stand-in for the Unity engine: Time, the simulated clock that Runtime.Step advances.
namespace UnityEngine {

	public static class Time {
		/// <summary>Game time at the start of this frame.</summary>
		public static float time { get { return (float)Runtime.time; } }
		public static float deltaTime { get { return Runtime.deltaTime; } }
		public static float realtimeSinceStartup { get { return (float)Runtime.time; } }
		public static float fixedDeltaTime = 0.02f;
	}
}
