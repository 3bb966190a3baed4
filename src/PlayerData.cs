/*
 * Persists player settings and flags in Unity PlayerPrefs, storing each value as a string and
 * parsing it back on every read. Each getter returns a default (1 for the three float settings,
 * false for the flags) when the key has never been written. Each setter writes, calls
 * PlayerPrefs.Save at once, and for the three float settings then raises the matching event with
 * the new value, so listeners hear of it only after it is stored.
 */
using UnityEngine;

public static class PlayerData {
	
	public static event System.Action<float> OnSoundVolumeChanged;
	public static event System.Action<float> OnMusicVolumeChanged;
	public static event System.Action<float> OnSensitivityChanged;
	
	public static float settingsSensitivity {
		get {
			if (PlayerPrefs.HasKey("settingsSensitivity")) 
				return float.Parse(PlayerPrefs.GetString("settingsSensitivity"));
			return 1f;
        }
        set {
			PlayerPrefs.SetString("settingsSensitivity", value.ToString());
            PlayerPrefs.Save();
			
			if (OnSensitivityChanged != null)
				OnSensitivityChanged(value);
        }
	}
    
	public static float settingsSoundVolume {
		get {
			if (PlayerPrefs.HasKey("settingsSoundVolume")) 
				return float.Parse(PlayerPrefs.GetString("settingsSoundVolume"));
			return 1f;
        }
        set {
			PlayerPrefs.SetString("settingsSoundVolume", value.ToString());
            PlayerPrefs.Save();
			
			if (OnSoundVolumeChanged != null)
				OnSoundVolumeChanged(value);
        }
	}
	
	public static float settingsMusicVolume {
		get {
			if (PlayerPrefs.HasKey("settingsMusicVolume")) 
				return float.Parse(PlayerPrefs.GetString("settingsMusicVolume"));
			return 1f;
        }
        set {
			PlayerPrefs.SetString("settingsMusicVolume", value.ToString());
            PlayerPrefs.Save();
			
			if (OnMusicVolumeChanged != null)
				OnMusicVolumeChanged(value);
        }
	}
	
	public static bool termsRead {
		get {
			if (PlayerPrefs.HasKey("termsRead")) 
				return bool.Parse(PlayerPrefs.GetString("termsRead"));
			return false;
        }
        set {
			PlayerPrefs.SetString("termsRead", value.ToString());
            PlayerPrefs.Save();
        }
	}
	
	/// <summary>
	/// Stored under the key ex1, not the property name; renaming the key would stop earlier saves
	/// from being read.
	/// </summary>
	public static bool ex1Unlocked {
		get {
			if (PlayerPrefs.HasKey("ex1")) 
				return bool.Parse(PlayerPrefs.GetString("ex1"));
			return false;
        }
        set {
			PlayerPrefs.SetString("ex1", value.ToString());
            PlayerPrefs.Save();
        }
    }
}
