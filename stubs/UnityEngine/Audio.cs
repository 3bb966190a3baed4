// Stand-in for the Unity engine: audio without sound. AudioSource keeps its clip and volume and
// the list of clips it was asked to play; AudioClip is a named clip with a length.
using System.Collections.Generic;

namespace UnityEngine {

	public class AudioClip : Object {
		/// <summary>Seconds; the host sets it when it makes the clip.</summary>
		public float length;
	}

	public class AudioSource : Behaviour {
		/// <summary>Every clip played on this source, in order (Play and PlayOneShot).</summary>
		public readonly List<AudioClip> played = new List<AudioClip>();

		public AudioClip clip;
		public float volume = 1f;

		public void Play () {
			if (clip != null) played.Add(clip);
		}

		public void PlayOneShot (AudioClip clip) {
			if (clip != null) played.Add(clip);
		}
	}

	public class AudioListener : Behaviour {
	}
}
