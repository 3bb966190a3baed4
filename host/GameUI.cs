using UnityEngine;
using System.Collections.Generic;
using Make = Build;

/// <summary>
/// The view panels of the "game" scene, made in code as its scene file would hold them: under the
/// root "UI", one UIViewComponent per view, named after it, with its controller and the labels,
/// sprites, sliders, grids, tweens and buttons that the controller's fields name. Art is blank.
///
/// Each panel is filled first and gets its UIViewComponent last: the scene's Awake pass runs in
/// creation order, so the controllers subscribe to MenuController's view events while the panel is
/// still active, before the UIViewComponent's Awake hides it.
/// </summary>
public static partial class GameUI {

	public static void Build(GameObject uiRoot) {
		TitleMain(uiRoot);
		StageSelect(uiRoot);
		ItemSelect(uiRoot);
		Option(uiRoot);
		Mail(uiRoot);
		Gift(uiRoot);
		Character(uiRoot);
		Equipments(uiRoot);
		DrawEqu(uiRoot);
		DrawEquResult(uiRoot);
		Gem(uiRoot);
		Coin(uiRoot);
		Energy(uiRoot);

		InGame(uiRoot);
		Tutorial(uiRoot);
		Pause(uiRoot);
		Resume(uiRoot);
		Result(uiRoot);
		ResultClear(uiRoot);
		LvlPopup(uiRoot);

		Popup(uiRoot);
		PicturePopup(uiRoot);
		Confirm(uiRoot, "Confirm", UIViewType.Confirm);
		Confirm(uiRoot, "Resurrect", UIViewType.Resurrect);
		Confirm(uiRoot, "Wing", UIViewType.Wing);
		MailPopup(uiRoot);
		Dialog(uiRoot);
		Loading(uiRoot);
	}

	// ---- helpers ----

	/// <summary>A new, still empty panel object under the UI root.</summary>
	static GameObject Open(GameObject uiRoot, string name) {
		return Make.Obj(name, uiRoot);
	}

	/// <summary>
	/// Ends a panel: its UIViewComponent (set as Build.Panel sets it), added after everything inside.
	/// </summary>
	static UIViewComponent Close(GameObject panel, params UIViewType[] views) {
		UIViewComponent view = panel.AddComponent<UIViewComponent>();
		view.belongsView = new List<UIViewType>(views);
		view.onTweens = new TweenPlayer[0];
		view.offTweens = new TweenPlayer[0];
		view.onObjects = new GameObject[0];
		view.offObjects = new GameObject[0];
		return view;
	}

	static MenuBtn Btn(GameObject parent, string name, MenuBtnType type, string param = null, MenuBtnPrmType prmType = MenuBtnPrmType._string) {
		return Make.Btn(parent, name, type, param, prmType);
	}

	/// <summary>A MenuBtn that also carries a UIButton (the scripts grey it out or look it up).</summary>
	static MenuBtn UIBtn(GameObject parent, string name, MenuBtnType type, string param = null) {
		MenuBtn btn = Make.Btn(parent, name, type, param);
		btn.gameObject.AddComponent<UISprite>();
		btn.gameObject.AddComponent<UIButton>();
		return btn;
	}

	/// <summary>The panel's back button: pop_view, also pressed by Escape while its view is on top.</summary>
	static MenuBtn Back(GameObject panel) {
		MenuBtn btn = Make.Btn(panel, "BackBtn", MenuBtnType.pop_view);
		btn.isBackBtn = true;
		return btn;
	}

	/// <summary>Five heart sprites, Heart1..Heart5.</summary>
	static UISprite[] Hearts(GameObject parent) {
		UISprite[] hearts = new UISprite[5];
		for(int i = 0; i < 5; i++) {
			hearts[i] = Make.Sprite(parent, "Heart" + (i + 1), "ui_icon_energy_on");
		}
		return hearts;
	}

	/// <summary>The top bar: level, experience slider and label, gold, gems.</summary>
	static TopBarViewController TopBar(GameObject parent) {
		GameObject go = Make.Obj("TopBar", parent);
		TopBarViewController bar = go.AddComponent<TopBarViewController>();
		bar.lvLabel = Make.Label(go, "Level");
		bar.lvProgSlider = Make.Slider(go, "Exp");
		bar.lvProgLabel = Make.Label(go, "ExpPercent");
		Make.Sprite(go, "GoldIcon", "ui_icon_coin");
		bar.coinLabel = Make.Label(go, "Gold");
		Make.Sprite(go, "GemIcon", "ui_icon_gem");
		bar.gemLabel = Make.Label(go, "Gems");
		return bar;
	}

	/// <summary>A tween waiting to be played by the scripts (disabled, so it does not start by itself).</summary>
	static T Tween<T>(GameObject go, float duration = 0.3f, int group = 0) where T : UITweener {
		T tween = go.AddComponent<T>();
		tween.duration = duration;
		tween.tweenGroup = group;
		tween.enabled = false;
		return tween;
	}

	static TweenAlpha Fade(GameObject go, float from, float to, float duration = 0.3f, int group = 0) {
		TweenAlpha tween = Tween<TweenAlpha>(go, duration, group);
		tween.from = from;
		tween.to = to;
		return tween;
	}

	/// <summary>A UIPlayTween on go playing the tweens of that group on target and its children.</summary>
	static UIPlayTween PlayTween(GameObject go, GameObject target, int group = 0) {
		UIPlayTween play = go.AddComponent<UIPlayTween>();
		play.tweenTarget = target;
		play.tweenGroup = group;
		return play;
	}

	/// <summary>
	/// A template that the scripts Instantiate: registered as a prefab, so it is an asset and not a
	/// row of the scene itself.
	/// </summary>
	static GameObject Template(GameObject go) {
		Runtime.RegisterPrefab("UI/" + go.name, go);
		return go;
	}
}
