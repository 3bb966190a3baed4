/*
 * Builds the panels shown during a run, one static method per panel, each called once by Build,
 * plus Banner as a helper for the HUD. Every panel method takes the same path: Open makes an empty
 * child of the UI root, a view controller is added, its fields are filled with labels, sprites,
 * sliders and tweens made through Make, and Close adds the UIViewComponent naming the views the
 * panel belongs to. Every tween comes from Tween or Fade, so it starts disabled and runs only when
 * a UIPlayTween or the controller plays it. The HUD is the only panel here listed under two views.
 */
using UnityEngine;
using System.Collections.Generic;
using AnimationOrTween;
using Make = Build;

/// <summary>The panels of a run: HUD, tutorial hints, pause, countdown, result, level-up popup.</summary>
public static partial class GameUI {

	/// <summary>
	/// How many fly-off coins the HUD gets, FlyCoin0 to FlyCoin5; each coin adds one entry to three
	/// lists in the same order, so index i of flyOffCoins, flyOffCoinsTweenColor and
	/// flyOffCoinsButtonTween all refer to the same coin.
	/// </summary>
	const int flyOffCoinCount = 6;

	/// <summary>
	/// UI/In_game: the HUD, open while the view group is Playing (states playing and pause);
	/// PauseBtn (game_pause, also Escape and Menu), BoostBtn (game_boost), WingsBtn (game_wings).
	/// </summary>
	static void InGame(GameObject uiRoot) {
		GameObject panel = Open(uiRoot, "In_game");
		InGameViewController hud = panel.AddComponent<InGameViewController>();
		hud.coinLabel = Make.Label(panel, "Coins", "0");
		hud.scoreLabel = Make.Label(panel, "Score", "0");
		hud.distLabel = Make.Label(panel, "Distance", "0 M");
		hud.bstSpr = Make.Sprite(panel, "BoostTime", "ui_icon_boost");
		hud.invSpr = Make.Sprite(panel, "InvisibleTime", "ui_icon_invisible");
		hud.mgtSpr = Make.Sprite(panel, "MagnetTime", "ui_icon_magnet");
		// An empty array rather than null: the HUD gets no booster sprites.
		hud.bsterSprs = new UISprite[0];

		hud.missionBar = Make.Slider(panel, "MissionBar");
		// The mission bar starts empty, at 0 of its 0 to 1 range.
		hud.missionBar.value = 0f;
		hud.missionProgress = Make.Label(hud.missionBar.gameObject, "Progress");
		hud.stageClearLabel = Make.Label(panel, "StageClear", "Stage clear!").gameObject;
		hud.stageClearLabel.SetActive(false);
		GameObject missionEff = Make.Sprite(panel, "MissionEff").gameObject;
		// The mission effect fades in from 0 to 1 over 0.5 s and, like the stage-clear label
		// above, starts hidden.
		hud.missionEff = new UITweener[] { Fade(missionEff, 0f, 1f, 0.5f) };
		missionEff.SetActive(false);

		// The milestone and mission banners show while their tween plays, then hide again.
		GameObject distEff = Make.Obj("DistEff", panel);
		hud.distLbl = Make.Label(distEff, "Label");
		// The milestone label fades from full to zero over 1.5 s, the message below over 2 s; each
		// tween sits on the label, a child of the banner object that Banner shows and hides.
		hud.distEff = Banner(distEff, Fade(hud.distLbl.gameObject, 1f, 0f, 1.5f));

		GameObject messageEff = Make.Obj("MessageEff", panel);
		hud.message = Make.Label(messageEff, "Text");
		hud.messageEff = Banner(messageEff, Fade(hud.message.gameObject, 1f, 0f, 2f));

		// The coin sprites that fly to the counter, and the camera that places them.
		hud.flyOffPos = Make.Obj("CoinTarget", panel).transform;
		hud.flyOffCoins = new List<UISprite>();
		hud.flyOffCoinsTweenColor = new List<TweenColor>();
		hud.flyOffCoinsButtonTween = new List<UIPlayTween>();
		// Each coin gets a 0.5 s TweenColor in group 0 and a UIPlayTween on itself for group 0, so
		// playing that UIPlayTween runs only that coin's colour tween.
		for(int i = 0; i < flyOffCoinCount; i++) {
			UISprite coin = Make.Sprite(panel, "FlyCoin" + i);
			// All six coins start at the same local position, (50, 750, 1).
			coin.transform.localPosition = new Vector3(50f, 750f, 1f);
			hud.flyOffCoins.Add(coin);
			hud.flyOffCoinsTweenColor.Add(Tween<TweenColor>(coin.gameObject, 0.5f));
			hud.flyOffCoinsButtonTween.Add(PlayTween(coin.gameObject, coin.gameObject));
		}
		hud.ui_GAME_Camera = Make.Add<Camera>(panel, "HUDCamera");

		MenuBtn pause = Btn(panel, "PauseBtn", MenuBtnType.game_pause);
		pause.isBackBtn = true;
		pause.isMenuBtn = true;
		Btn(panel, "BoostBtn", MenuBtnType.game_boost);
		Btn(panel, "WingsBtn", MenuBtnType.game_wings);
		// Both view types go into belongsView: the group Playing and the HUD's own In_game.
		Close(panel, UIViewType.Playing, UIViewType.In_game);
	}

	/// <summary>
	/// A banner that each Play shows for the tween's duration: the UIPlayTween activates it, hides
	/// it when the tween has ended and rewinds the tween, so the next Play runs the whole tween again.
	/// </summary>
	static UIPlayTween Banner(GameObject banner, UITweener tween) {
		// The Fade passed in sits on a child of banner and in group 0, the group this UIPlayTween
		// plays, so Play reaches it through the children of tweenTarget.
		UIPlayTween play = PlayTween(banner, banner);
		play.disableWhenFinished = DisableCondition.DisableAfterForward;
		play.onFinished.Add(new EventDelegate(tween.ResetToBeginning));
		// Hidden from the start, so the banner appears only while a Play runs.
		banner.SetActive(false);
		return play;
	}

	/// <summary>UI/Tutorial: the gesture hints of the tutorial run, open with the HUD.</summary>
	static void Tutorial(GameObject uiRoot) {
		GameObject panel = Open(uiRoot, "Tutorial");
		TutorialViewController tut = panel.AddComponent<TutorialViewController>();
		GameObject hints = Make.Obj("Hints", panel);
		// obj_tutorParent is the Hints container holding every hint below, not the panel itself.
		tut.obj_tutorParent = hints;

		tut.lbl_desc = Make.Label(hints, "Text");
		// Each hint element gets a pair of 0.3 s fades, in from 0 to 1 and out from 1 to 0, both
		// disabled in group 0 until played.
		tut.ta_label_in = Fade(tut.lbl_desc.gameObject, 0f, 1f);
		tut.ta_label_out = Fade(tut.lbl_desc.gameObject, 1f, 0f);

		tut.spr_tilt = Make.Sprite(hints, "Tilt");
		tut.ta_tilt_in = Fade(tut.spr_tilt.gameObject, 0f, 1f);
		tut.ta_tilt_out = Fade(tut.spr_tilt.gameObject, 1f, 0f);

		tut.spr_arrow_up = Make.Sprite(hints, "ArrowUp", "ui_tutorial_arrow_up");
		tut.ta_arrow_up_in = Fade(tut.spr_arrow_up.gameObject, 0f, 1f);
		tut.ta_arrow_up_out = Fade(tut.spr_arrow_up.gameObject, 1f, 0f);
		tut.spr_arrow_down = Make.Sprite(hints, "ArrowDown", "ui_tutorial_arrow_down");
		tut.ta_arrow_down_in = Fade(tut.spr_arrow_down.gameObject, 0f, 1f);
		tut.ta_arrow_down_out = Fade(tut.spr_arrow_down.gameObject, 1f, 0f);
		tut.spr_arrow_left = Make.Sprite(hints, "ArrowLeft", "ui_tutorial_arrow_left");
		tut.ta_arrow_left_in = Fade(tut.spr_arrow_left.gameObject, 0f, 1f);
		tut.ta_arrow_left_out = Fade(tut.spr_arrow_left.gameObject, 1f, 0f);
		tut.spr_arrow_right = Make.Sprite(hints, "ArrowRight", "ui_tutorial_arrow_right");
		tut.ta_arrow_right_in = Fade(tut.spr_arrow_right.gameObject, 0f, 1f);
		tut.ta_arrow_right_out = Fade(tut.spr_arrow_right.gameObject, 1f, 0f);

		// Four anchors 100 units from the centre, one on each side; their transforms serve as end
		// points for the finger tween.
		tut.spr_anchor_up = Make.Sprite(hints, "AnchorUp");
		tut.spr_anchor_up.transform.localPosition = new Vector3(0f, 100f, 0f);
		tut.spr_anchor_down = Make.Sprite(hints, "AnchorDown");
		tut.spr_anchor_down.transform.localPosition = new Vector3(0f, -100f, 0f);
		tut.spr_anchor_left = Make.Sprite(hints, "AnchorLeft");
		tut.spr_anchor_left.transform.localPosition = new Vector3(-100f, 0f, 0f);
		tut.spr_anchor_right = Make.Sprite(hints, "AnchorRight");
		tut.spr_anchor_right.transform.localPosition = new Vector3(100f, 0f, 0f);

		tut.spr_finger = Make.Sprite(hints, "Finger", "ui_tutorial_finger");
		tut.ta_finger_in = Fade(tut.spr_finger.gameObject, 0f, 1f);
		tut.ta_finger_out = Fade(tut.spr_finger.gameObject, 1f, 0f);
		// The finger moves over 0.6 s from AnchorDown at (0, -100, 0) to AnchorUp at (0, 100, 0),
		// a 200-unit upward swipe.
		tut.tt_finger = Tween<TweenTransform>(tut.spr_finger.gameObject, 0.6f);
		tut.tt_finger.from = tut.spr_anchor_down.transform;
		tut.tt_finger.to = tut.spr_anchor_up.transform;
		// Only the group Playing is listed, so the hints share the HUD's group without its In_game
		// view.
		Close(panel, UIViewType.Playing);
	}

	/// <summary>UI/Pause: ResumeBtn (game_resume_countdown, also Escape), RestartBtn (game_restart), QuitBtn (game_quit).</summary>
	static void Pause(GameObject uiRoot) {
		GameObject panel = Open(uiRoot, "Pause");
		PauseViewController pause = panel.AddComponent<PauseViewController>();
		pause.stageLbl = Make.Label(panel, "Stage");
		pause.missionDesc = Make.Label(panel, "Mission");
		pause.missionSpr = Make.Sprite(panel, "MissionClear", "ui_mission_clear");
		MenuBtn resume = Btn(panel, "ResumeBtn", MenuBtnType.game_resume_countdown);
		resume.isBackBtn = true;
		Btn(panel, "RestartBtn", MenuBtnType.game_restart);
		Btn(panel, "QuitBtn", MenuBtnType.game_quit);
		Close(panel, UIViewType.Pause);
	}

	/// <summary>UI/Resume: the 3-2-1 countdown; it sends game_resume itself after 3 s on top.</summary>
	static void Resume(GameObject uiRoot) {
		GameObject panel = Open(uiRoot, "Resume");
		ResumeCountdownController count = panel.AddComponent<ResumeCountdownController>();
		// The label starts as "3" to match startSeconds = 3.
		count.startSeconds = 3;
		count.countDownLabel = Make.Label(panel, "Count", "3");
		// One fade on the count label, from 1 to 0.2 over 0.8 s.
		count.countDownTweens = new UITweener[] { Fade(count.countDownLabel.gameObject, 1f, 0.2f, 0.8f) };
		Close(panel, UIViewType.Resume);
	}

	/// <summary>UI/Result: the run's scores; TitleBtn (to_title_from_game), RestartBtn (game_restart).</summary>
	static void Result(GameObject uiRoot) {
		GameObject panel = Open(uiRoot, "Result");
		ResultViewController res = panel.AddComponent<ResultViewController>();
		GameObject anim = Make.Obj("Scores", panel);
		// The Scores fade from 0 to 1 is not stored: only playTween, playing group 0 on Scores and
		// its children, reaches it.
		Fade(anim, 0f, 1f);
		res.playTween = PlayTween(anim, anim, 0);
		res.distanceLabel = Make.Label(anim, "Distance");
		res.scoreGameLabel = Make.Label(anim, "Score");
		res.scoreBonusLabel = Make.Label(anim, "Bonus");
		res.scoreTotalLabel = Make.Label(anim, "Total");
		res.scoreBestLabel = Make.Label(anim, "Best");
		res.missionLabel = Make.Label(anim, "Mission");
		res.expGoldLabel = Make.Label(anim, "ExpGold");
		res.missionClearGrp = Make.Sprite(anim, "MissionClear", "ui_mission_clear").gameObject;
		// RestartBtn is a UIBtn, carrying a UISprite and UIButton, and its object is kept as
		// restartGrp; TitleBtn is a plain MenuBtn and is not stored.
		res.restartGrp = UIBtn(panel, "RestartBtn", MenuBtnType.game_restart).gameObject;
		Btn(panel, "TitleBtn", MenuBtnType.to_title_from_game);
		Close(panel, UIViewType.Result);
	}

	/// <summary>UI/Result_clear: the stage-clear screen; OkBtn (to_result).</summary>
	static void ResultClear(GameObject uiRoot) {
		GameObject panel = Open(uiRoot, "Result_clear");
		ResultClearViewController clear = panel.AddComponent<ResultClearViewController>();
		clear.missionDesc = Make.Label(panel, "Mission");
		clear.gemMsg = Make.Label(panel, "GemMsg");
		// OkBtn is not marked as a back button, so Escape does not press it, unlike the OK buttons
		// of the popups.
		Btn(panel, "OkBtn", MenuBtnType.to_result);
		Close(panel, UIViewType.Result_clear);
	}

	/// <summary>UI/Lvl_popup: the level-up reward; OkBtn (pop_view).</summary>
	static void LvlPopup(GameObject uiRoot) {
		GameObject panel = Open(uiRoot, "Lvl_popup");
		LvlPopupViewController lvl = panel.AddComponent<LvlPopupViewController>();
		GameObject anim = Make.Obj("Reward", panel);
		// Same pattern as Result: the Reward fade is reached only through playTween, group 0.
		Fade(anim, 0f, 1f);
		lvl.playTween = PlayTween(anim, anim, 0);
		lvl.goldLabel = Make.Label(anim, "Gold");
		lvl.gemLabel = Make.Label(anim, "Gems");
		MenuBtn ok = Btn(panel, "OkBtn", MenuBtnType.pop_view);
		ok.isBackBtn = true;
		Close(panel, UIViewType.Lvl_popup);
	}
}
