using UnityEngine;

/// <summary>
/// Plays the sound effects named by AudioContainer at the sound volume of PlayerData, and keeps
/// its sources at PlayerData's volumes when the options change them. Made in the title scene and
/// kept across the scene load.
/// </summary>
public class AudioController : MonoBehaviour {
	private static AudioController instance = null;

	private AudioSource seSource;
	private AudioSource musicSource;

	void Awake () {
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);

		seSource = gameObject.AddComponent<AudioSource>();
		musicSource = gameObject.AddComponent<AudioSource>();
		seSource.volume = PlayerData.settingsSoundVolume;
		musicSource.volume = PlayerData.settingsMusicVolume;

		PlayerData.OnSoundVolumeChanged += ev_soundVolumeChanged;
		PlayerData.OnMusicVolumeChanged += ev_musicVolumeChanged;
	}

	void OnDestroy() {
		if (instance == this) {
			instance = null;
			PlayerData.OnSoundVolumeChanged -= ev_soundVolumeChanged;
			PlayerData.OnMusicVolumeChanged -= ev_musicVolumeChanged;
		}
	}

	public static AudioController GetInstance () {
		if (instance == null) {
			instance = FindObjectOfType(typeof(AudioController)) as AudioController;
		}
		return instance;
	}

	void ev_soundVolumeChanged(float volume) {
		seSource.volume = volume;
	}

	void ev_musicVolumeChanged(float volume) {
		musicSource.volume = volume;
	}

	/// <summary>
	/// Does nothing when AudioContainer has no clip of that name.
	/// </summary>
	public void PlaySE(string clipName) {
		AudioClip clip = AudioContainer.getAudioClip(clipName);
		if (clip == null) {
			return;
		}
		seSource.PlayOneShot(clip);
	}
}
