using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The title scene, as its scene file would hold it: MenuController (first, so it wakes up
/// first), the audio controller and its clips, TitleController with its fields, and the title
/// views Title_login (the login button wired to TitleController.ev_login) and App_Quit.
/// </summary>
public static class TitleScene {

	public const string LoginButtonPath = "UI/Title_login/LoginBtn";
	public const string QuitButtonPath = "UI/App_Quit/QuitBtn";
	public const string QuitCancelButtonPath = "UI/App_Quit/CancelBtn";

	public static void Create() {
		HashSet<GameObject> before = new HashSet<GameObject>(Runtime.Roots());

		// Kept across loads by their own Awake (DontDestroyOnLoad); made only if none lives yet.
		if(Object.FindObjectOfType(typeof(MenuController)) == null) {
			// Inspector value: no view group yet. The game's first state change (title to menu)
			// then counts as a change to Title and opens the main menu.
			Build.Obj("MenuController").AddComponent<MenuController>().currentView = UIViewType.None;
		}
		if(Object.FindObjectOfType(typeof(AudioController)) == null) {
			Build.Obj("AudioController").AddComponent<AudioController>();
		}
		// The clips the title's buttons play (the maps are static, so they stay for the game).
		GameScene.AddAudioContainer();

		GameObject ui = Build.Obj("UI");
		Camera uiCamera = Build.Add<Camera>(ui, "Camera");
		uiCamera.fieldOfView = 60f;

		// Title_login: logo with the opening tween, the login button, the loading bar.
		UIViewComponent login = Build.Panel(ui, "Title_login", UIViewType.Title_login);
		UISprite logo = Build.Sprite(login.gameObject, "Logo", "ui_title_logo");
		TweenAlpha logoTween = logo.gameObject.AddComponent<TweenAlpha>();
		logoTween.tweenGroup = 1;
		UIPlayTween opening = Build.Add<UIPlayTween>(login.gameObject, "Opening");
		opening.tweenTarget = logo.gameObject;
		opening.tweenGroup = 1;

		GameObject loginBtn = Build.Obj("LoginBtn", login.gameObject);
		loginBtn.AddComponent<Collider>();
		Build.Sprite(loginBtn, "Background", "ui_btn_login");
		Build.Label(loginBtn, "Label", "Login");
		UIButton loginButton = loginBtn.AddComponent<UIButton>();

		GameObject loading = Build.Obj("Loading", login.gameObject);
		UISlider loadSlider = Build.Slider(loading, "Slider");
		UILabel loadLabel = Build.Label(loading, "Label");
		loading.SetActive(false);

		// App_Quit: opened by Escape on the title; its quit button ends the program.
		UIViewComponent quit = Build.Panel(ui, "App_Quit", UIViewType.App_Quit);
		Build.Label(quit.gameObject, "Title", "Quit the game?");
		MenuBtn quitBtn = Build.Btn(quit.gameObject, "QuitBtn", MenuBtnType.app_quit);
		Build.Label(quitBtn.gameObject, "Label", Localization.instance.Get("OK"));
		MenuBtn cancelBtn = Build.Btn(quit.gameObject, "CancelBtn", MenuBtnType.pop_view);
		Build.Label(cancelBtn.gameObject, "Label", Localization.instance.Get("Cancel"));

		TitleController title = Build.Obj("TitleController").AddComponent<TitleController>();
		title.pt_opening = opening;
		title.loadSlider = loadSlider;
		title.loadLabel = loadLabel;
		title.loginBtn = loginBtn;
		title.loadingGo = loading;
		loginButton.onClick.Add(new EventDelegate(title.ev_login));

		Build.FillSerialized(before);
	}
}
