/*
 * Drives the title screen: Start resets the opening tween group, opens the login view, replays the
 * tweens after half a second and raises OnTitleLoaded. The login handler starts an asynchronous
 * load of the game scene, and Update copies that load's progress into the slider and label while
 * opening the quit view on Escape.
 */
using UnityEngine;
using System.Collections;

public class TitleController : MonoBehaviour {

	public static System.Action OnTitleLoaded;
	public UIPlayTween pt_opening;
	bool isLoading;
	public UISlider loadSlider;
	public UILabel loadLabel;
	public GameObject loginBtn;
	public GameObject loadingGo;
	AsyncOperation _async;
	
	void resetOpening() {
		foreach(UITweener tween in pt_opening.tweenTarget.GetComponentsInChildren<UITweener>(true)) {
			if (tween.tweenGroup == pt_opening.tweenGroup) {
				tween.ResetToBeginning();
				tween.enabled = false;
			}
        }
	}
	
	public void ev_login() {
		// The flag is never cleared, so repeated login presses start at most one scene load.
		if (!isLoading) {
			isLoading = true;
			StartCoroutine(LoadGame());
		}
	}
	
	void Awake() {
		isLoading = false;
	}
	
	IEnumerator showSplash() {
		yield return new WaitForSeconds(0.5f);
		pt_opening.Play(true);
	}
	
	// Use this for initialization
	void Start () {
		resetOpening();
		MenuController.GetInstance().AddView(UIViewType.Title_login, false, false);
		StartCoroutine(showSplash());
		
		if (OnTitleLoaded != null)
			OnTitleLoaded();
	}
	
	IEnumerator LoadGame()
    {
        loginBtn.SetActive(false);
        loadingGo.SetActive(true);
		if (OnBeforeSceneLoad.Activate != null) OnBeforeSceneLoad.Activate();
		_async = Application.LoadLevelAsync("game");
        yield return _async;
    }
	
	// Update is called once per frame
	void Update () {
		if (_async != null) {
			loadSlider.value = _async.progress;
			// Progress 0.45 becomes the text 45, formatted into the loading_percent template.
			loadLabel.text = string.Format(Localization.instance.Get("loading_percent"), (_async.progress * 100f).ToString("0"));
		}
	
		if (Input.GetKeyDown(KeyCode.Escape))
	        MenuController.GetInstance().AddView(UIViewType.App_Quit, false, false);
	}
}
