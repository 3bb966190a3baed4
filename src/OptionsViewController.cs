/*
 * Loads the music and sound volumes from PlayerData into two sliders when the Option view is
 * pushed, and writes slider changes back to PlayerData.
 */
using UnityEngine;

public class OptionsViewController : MonoBehaviour {

	public UILabel versionLbl;
	public UISlider BGMSlider;
	public UISlider SFXSlider;

	void ev_addView(UIViewType type) {
		if(type == UIViewType.Option) {
			_OnEnable();
		}
	}

	/// <summary>
	/// Reloads the sliders only while the view is active in the hierarchy.
	/// </summary>
	void ev_fb() {
		if(gameObject.activeInHierarchy == true) {
			_OnEnable();
		}
	}

	// Use this for initialization
	void Awake() {
		MenuController.OnViewAdded += ev_addView;
	}

	void OnDestroy() {
		MenuController.OnViewAdded -= ev_addView;
	}

	public void _OnEnable() {
		BGMSlider.value = PlayerData.settingsMusicVolume;
		SFXSlider.value = PlayerData.settingsSoundVolume;
	}
	
	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Reads UIProgressBar.current, so it must run from a slider's change notification.
	/// </summary>
	public void OnBGMSliderChange() {
		PlayerData.settingsMusicVolume = UIProgressBar.current.value;
	}

	public void OnSFXSliderChange() {
		PlayerData.settingsSoundVolume = UIProgressBar.current.value;
	}
}
