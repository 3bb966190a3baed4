using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 4, the run (J07-J16, J25): GameController playing a stage through the host's scenes, from
/// Item_select to the result and back to the main menu. Each test starts on saved data (stage 2
/// open), seeds UnityEngine.Random, and fails on a script exception printed to the console.
/// </summary>
public class RunTests : NoScriptException {

	/// <summary>gold;gem;life;lifeTime;level;experience;stock of the eight consumables.</summary>
	static string User(int gold, int gems, int experience = 0, string stock = "0#0#0#0#0#0#0#0") {
		return gold + ";" + gems + ";5;0;1;" + experience + ";" + stock;
	}

	/// <summary>Stages 1 and 2, or 1 up to the stage, open (and the user's data if given), logged in, on Item_select of the stage.</summary>
	static Session At(int stage, string user = null) {
		string[] locks = new string[100];
		for(int i = 0; i < locks.Length; i++) {
			locks[i] = i < Math.Max(stage, 2) ? "False" : "True";
		}
		Session s = Session.WithPrefs("StageLocksState", string.Join(";", locks), "User", user);
		UnityEngine.Random.InitState(4);
		s.Login();
		s.Do("tap UI/Title_Main/StageSelectBtn", "wait 1", "tap UI/Stage_select/Btn_" + stage, "wait 1");
		return s;
	}

	/// <summary>Starts the stage with the consumables tapped, through the countdown into the play.</summary>
	static void Start(Session s, params string[] consumables) {
		foreach(string c in consumables) {
			s.Do("tap UI/Item_select/" + c);
		}
		s.Do("tap UI/Item_select/StartBtn", "wait 4");
		Assert.Equal(GameController.gameState.playing, GameController.GetCurrentGameState());
	}

	static PlayerController Runner {
		get { return GameController.GetInstance().getCurrentPlayer(); }
	}

	static GameInfoController Info {
		get { return GameInfoController.GetInstance(); }
	}

	static UserController User() {
		return UserController.getInstance();
	}


	/// <summary>
	/// Plays on as a player would, frame by frame, until the condition holds: the arrow key that the
	/// next cell's obstacle or turn asks for, once, when the runner is near its end.
	/// </summary>
	static bool Steer(Session s, Func<bool> until, float seconds = 90f) {
		int keyed = -1;
		for(int frame = 0; frame < seconds * 30f && !until(); frame++) {
			s.Do("wait 0.03");
			if(GameController.GetCurrentGameState() != GameController.gameState.playing) {
				continue;
			}
			RoadCell cell = RoadController.GetInstance().getCurrentCell();
			RoadCell next = cell.getNext(RoadCell.getResultDir(cell.direction, true));
			if(next == null || Runner.cellProgress < 0.8f || cell.num == keyed) {
				continue;
			}
			string key = null;
			bool jumpPhase = GameController.GetInstance().mode == GameMode.Tutorial && TutorialController.Instance.CurrentPhase == TutorialController.Phase.Jump;
			if(next.type == RoadCell.CellType.I_Tile_Jump || next.type == RoadCell.CellType.I_Tile_Switch || (next.type == RoadCell.CellType.I_Tile_JumpDuck && jumpPhase)) {
				key = "UpArrow";
			}
			else if(next.type == RoadCell.CellType.I_Tile_Duck || next.type == RoadCell.CellType.I_Tile_JumpDuck) {
				key = "DownArrow";
			}
			else if(next.type == RoadCell.CellType.L_Tile || next.type == RoadCell.CellType.T_Tile) {
				key = RoadCell.IsTurningLeft(next.direction, RoadCell.cellDirection.invalid) ? "LeftArrow" : "RightArrow";
			}
			if(key != null) {
				keyed = cell.num;
				s.Do("key " + key);
			}
		}
		return until();
	}

	static bool On(UIViewType view) {
		return MenuController.GetInstance().ContainsView(view);
	}

	// J07, J12: the start pays a heart and the consumable not in stock, takes the runner of the
	// current role on the stage's road; the countdown, then the HUD shows a rising distance and score.
	[Fact]
	public void StartPaysTheHeartAndConsumableThenCountsDownIntoThePlay() {
		Session s = At(2);
		int prepared = 0;
		GameController.OnPrepareRun += () => prepared++;
		string screen = s.Do("tap UI/Item_select/Boost", "tap UI/Item_select/StartBtn", "wait 1", "show");
		Assert.Equal(1, prepared);
		Assert.Contains("view Resume", screen);
		Assert.Contains(Session.Label("3", "Count"), screen);
		Assert.Equal(GameController.gameState.pause, GameController.GetCurrentGameState());
		Assert.Equal(4, User().Life);
		Assert.Equal(1200, User().Gold);
		Assert.Equal(500, Info.getTotalBonus().BoostStart);
		Assert.Same(GameController.GetInstance().runners[RolesController.getInstance().CurrentRoleIndex], Runner);
		Assert.Equal(GameMode.Normal, GameController.GetInstance().mode);
		Assert.Equal(RoadCell.CellType.Opening_Tile, RoadController.GetInstance().getCurrentCell().type);

		screen = s.Do("wait 3", "show");
		Assert.Equal(GameController.gameState.playing, GameController.GetCurrentGameState());
		Assert.Contains("view stack []", screen);
		int distance = Info.getTotalDistance();
		screen = s.Do("wait 2", "tap UI/In_game/PauseBtn", "show");
		Assert.True(Info.getTotalDistance() > distance + 10);
		Assert.InRange(Runner.transform.position.z - GameController.GetInstance().chaser.transform.position.z, 0f, 3f);
		Assert.Contains(Session.Label(Info.getTotalDistance() + " m", "Distance"), screen);
		Assert.True(Info.getGameScore() > 0);
		Assert.Contains(Session.Label(Info.getGameScore().ToString("N0"), "Score"), screen);
	}

	// J08, J09, J12: tilt moves the runner aside, the up and down arrows jump and slide (past the
	// stage's obstacles), coins count on the HUD and the mission bar follows the distance.
	[Fact]
	public void TiltAndArrowKeysSteerTheRunnerAndCoinsCountOnTheHud() {
		Session s = At(2);
		Start(s);
		s.Do("tilt 0.15", "wait 2");
		Assert.True(Runner.transform.position.x > 0.2f);
		s.Do("tilt 0", "key UpArrow");
		Assert.Equal(PlayerController.playerAction.jumping, Runner.currentAction);
		s.Do("wait 1.5", "key DownArrow");
		Assert.Equal(PlayerController.playerAction.sliding, Runner.currentAction);

		Assert.True(Steer(s, () => RoadController.GetInstance().getCurrentCell().num > 18));
		Assert.Equal(PlayerController.playerAction.running, Runner.currentAction);
		string screen = s.Do("tap UI/In_game/PauseBtn", "show");
		Assert.True(Info.getGameGold() > 0);
		Assert.Contains(Session.Label(Info.getGameGold().ToString("N0"), "Coins"), screen);
		Assert.Contains("slider UI/In_game/MissionBar = " + ValrelioStageInfoController.GetInstance().missionProgress().ToString("0.##", System.Globalization.CultureInfo.InvariantCulture), screen);
	}

	// J10: a picked powerup takes effect for the game's time plus the run's bonus, and its fill shows
	// on the HUD; each type its own effect.
	[Fact]
	public void APickedPowerupTakesEffectForItsTime() {
		Session s = At(2);
		Start(s);
		PowerupsController powerups = Runtime.Find("PowerupsController").GetComponent<PowerupsController>();
		UISprite fill = Runtime.Find("UI/In_game/MagnetTime").GetComponent<UISprite>();
		powerups.powerupCollected(PowerupsController.PowerupType.Magnet, Runner.transform.position);
		s.Do("wait 1");
		Assert.True(Runner.magnetActive);
		Assert.Matches("sprite ui_icon_magnet fill 0\\.[5-9]", s.Do("show"));
		float time = GameController.GetInstance().powerupTime + Info.getTotalBonus().PropMagnetTime;
		Steer(s, () => false, time - 1.5f);
		Assert.True(Runner.magnetActive);
		Assert.True(Steer(s, () => !Runner.magnetActive, 1f));
		Assert.Equal(0f, fill.fillAmount);

		powerups.powerupCollected(PowerupsController.PowerupType.Invisible, Runner.transform.position);
		Assert.True(Runner.isInvisible);
		powerups.powerupCollected(PowerupsController.PowerupType.Boost, Runner.transform.position);
		Assert.True(Runner.isBoosting);
	}

	// J11: the start dash only between 10 and 50 m, once; a wing bought in the run through its
	// dialog (no pays nothing) revives the runner at the next death instead of the resurrect dialog;
	// a restart after it runs from the stage's start speed again.
	[Fact]
	public void StartDashAndABoughtWing() {
		Session s = At(2, User(3000, 5));
		Start(s, "Boost");
		s.Do("tap UI/In_game/BoostBtn");
		Assert.False(Runner.isBoosting);
		s.Do("wait 1.5", "tap UI/In_game/BoostBtn");
		Assert.True(Runner.isBoosting);
		Assert.False(Info.canUseBoost());

		s = At(2, User(3000, 5));
		Start(s);
		string screen = s.Do("tap UI/In_game/WingsBtn", "show");
		Assert.Contains("view Wing", screen);
		Assert.Contains(Session.Label("1000", "Label"), screen);
		s.Do("tap UI/Wing/NoBtn");
		Assert.Equal(3000, User().Gold);
		Assert.False(Info.canUseWin());
		s.Do("tap UI/Pause/ResumeBtn", "wait 3.5", "tap UI/In_game/WingsBtn", "tap UI/Wing/YesBtn");
		Assert.Equal(2000, User().Gold);
		Assert.True(Info.canUseWin());
		s.Do("tap UI/Pause/ResumeBtn", "wait 3.5", "tap UI/In_game/WingsBtn");
		Assert.False(On(UIViewType.Wing));
		Assert.True(Runner.angelWings.activeSelf);
		s.Do("wait 9");
		Assert.Equal(PlayerController.playerAction.dying, Runner.currentAction);
		s.Do("wait 4");
		Assert.Equal(PlayerController.playerAction.running, Runner.currentAction);
		Assert.False(Info.canUseWin());
		Assert.False(On(UIViewType.Resurrect));
		s.Do("tap UI/In_game/PauseBtn", "tap UI/Pause/RestartBtn", "wait 7");
		float start = ValrelioStageInfoController.GetInstance().getCurValrelioStageInfo().mStartSpeed;
		Assert.InRange(Runner.playerSpeed, start, start + 0.02f);
	}

	// J13: pause (its button, or the Menu key) stops the run, resume counts down and goes on,
	// restart starts the stage again for a heart, quit ends the run on the result.
	[Fact]
	public void PauseResumeRestartAndQuit() {
		Session s = At(2);
		Start(s);
		Assert.Contains("view Pause", s.Do("tap UI/In_game/PauseBtn", "show"));
		Assert.Equal(GameController.gameState.pause, GameController.GetCurrentGameState());
		float distance = Info.distance;
		Vector3 position = Runner.transform.position;
		s.Do("wait 2");
		Assert.Equal(distance, Info.distance);
		Assert.Equal(position, Runner.transform.position);

		Assert.Contains("view Resume", s.Do("tap UI/Pause/ResumeBtn", "wait 2", "show"));
		Assert.Equal(distance, Info.distance);
		s.Do("wait 1.5");
		Assert.Equal(GameController.gameState.playing, GameController.GetCurrentGameState());
		Assert.True(Info.distance > distance);

		s.Do("key Menu", "tap UI/Pause/RestartBtn", "wait 1");
		Assert.Equal(3, User().Life);
		Assert.Equal(0, Info.getTotalDistance());
		Assert.True(GameController.GetInstance().chaser.transform.position.z < 0f);
		Assert.True(On(UIViewType.Resume));
		s.Do("wait 3");
		Assert.Equal(GameController.gameState.playing, GameController.GetCurrentGameState());

		Assert.Contains("view Result", s.Do("wait 1", "tap UI/In_game/PauseBtn", "tap UI/Pause/QuitBtn", "wait 1", "show"));
	}

	// J14: running into the stage's first obstacle opens the resurrect dialog at the game's price;
	// yes pays the gems and runs on after the countdown, no at the next death ends the run.
	[Fact]
	public void DeathOffersAResurrectYesPaysAndRunsOnNoEndsTheRun() {
		Session s = At(2, User(2000, 50));
		Start(s);
		string screen = s.Do("wait 11", "show");
		Assert.Contains("view Resurrect", screen);
		Assert.Contains(Session.Label(PriceController.Res().gems.ToString(), "Label"), screen);
		Assert.Equal(PlayerController.playerAction.dead, Runner.currentAction);

		s.Do("tap UI/Resurrect/YesBtn");
		Assert.Equal(50 - PriceController.Res().gems, User().Gem);
		Assert.True(On(UIViewType.Resume));
		int distance = Info.getTotalDistance();
		s.Do("wait 4");
		Assert.Equal(PlayerController.playerAction.running, Runner.currentAction);
		Assert.True(Info.getTotalDistance() > distance);

		s.Do("wait 15");
		Assert.True(On(UIViewType.Resurrect));
		Assert.Contains("view Result", s.Do("tap UI/Resurrect/NoBtn", "wait 1", "show"));
		Assert.Equal(40, User().Gem);
	}

	// J15: the result shows the run's distance, score, gold and experience, which go to the user and
	// are saved.
	[Fact]
	public void TheResultShowsTheRunAndGivesItsGoldAndExperience() {
		Session s = At(2);
		Start(s);
		s.Do("wait 6", "tap UI/In_game/PauseBtn", "tap UI/Pause/QuitBtn", "wait 1");
		string screen = s.Do("show");
		int gold = Info.getTotalGold(), experience = Info.getTotalExperience();
		Assert.True(gold > 0 && experience > 0);
		Assert.Contains(Session.Label(Info.getTotalDistance() + "m", "Distance"), screen);
		Assert.Contains(Session.Label(Info.getTotalScore().ToString("N0"), "Total"), screen);
		Assert.Contains(Session.Label(experience + "(0%)\\n" + gold + "(1%)", "ExpGold"), screen);
		Assert.Equal(2000 + gold, User().Gold);
		string[] saved = PlayerPrefs.GetString("User").Split(';');
		Assert.Equal((2000 + gold) + "", saved[0]);
		Assert.Equal(experience + "", saved[5]);
	}

	// J16: back to the main menu the road is gone, the run is over, a level-up shows its reward, and
	// the top bar's gold and level stay after a restart of the program.
	[Fact]
	public void BackToTheMenuShowsTheLevelUpAndTheNewGoldThatStay() {
		Session s = At(2, User(2000, 5, 195));
		List<string> ends = new List<string>();
		GameController.OnEndRun += () => ends.Add("end");
		Start(s);
		s.Do("wait 6", "tap UI/In_game/PauseBtn", "tap UI/Pause/QuitBtn", "wait 1");
		Assert.Contains("UI/Result/RestartBtn  game_restart  [disabled]", s.Do("show"));
		int gold = User().Gold + 1000;
		string screen = s.Do("tap UI/Result/TitleBtn", "wait 2", "show");
		Assert.Equal(GameController.gameState.menu, GameController.GetCurrentGameState());
		Assert.Contains("view stack [Title_Main, Lvl_popup]", screen);
		Assert.Contains(Session.Label("1000", "Gold"), screen);
		Assert.Single(ends);
		Assert.Equal(0, Info.getTotalDistance());
		Assert.Contains(Session.Label("2", "Level"), s.Do("tap UI/Lvl_popup/OkBtn", "wait 1", "show"));
		Assert.Contains(Session.Label(gold.ToString("N0"), "Gold"), s.Do("show"));

		s = s.Restart();
		s.Login();
		screen = s.Do("show");
		Assert.Contains(Session.Label("2", "Level"), screen);
		Assert.Contains(Session.Label(gold.ToString("N0"), "Gold"), screen);
	}

	// J04, J25: a guest login sets the Guest mode; stage 1 plays the tutorial's phases and hints, and
	// its end clears the mission and opens stage 2.
	[Fact]
	public void StageOneIsTheTutorialWhoseEndOpensStageTwo() {
		Session s = new Session();
		UnityEngine.Random.InitState(4);
		s.Login();
		s.Do("tap UI/Title_Main/GuestLoginBtn");
		Assert.Equal(GameMode.Guest, GameController.GetInstance().mode);
		List<TutorialController.Phase> phases = new List<TutorialController.Phase>();
		TutorialController.OnStartPhase += phases.Add;
		s.Do("tap UI/Title_Main/StageSelectBtn", "wait 1", "tap UI/Stage_select/Btn_1", "wait 1");
		Start(s);
		Assert.Equal(GameMode.Tutorial, GameController.GetInstance().mode);
		Assert.True(Steer(s, () => TutorialController.Instance.CurrentPhase == TutorialController.Phase.Jump));
		Assert.Contains(Session.Label(Localization.instance.Get("tutorial_jump"), "Text"), s.Do("show"));

		Assert.True(Steer(s, () => On(UIViewType.Result)));
		Assert.Equal(new[] { TutorialController.Phase.Tilt, TutorialController.Phase.Jump, TutorialController.Phase.Slide, TutorialController.Phase.Turn }, phases);
		Assert.True(ValrelioStageInfoController.GetInstance().getAllValrelioStageInfo()[0].mbClear);
		string screen = s.Do("tap UI/Result/TitleBtn", "wait 2", "tap UI/Title_Main/StageSelectBtn", "wait 1", "show");
		Assert.Contains("sprite ui_map_btn_available  (Btn_2)", screen);
		Assert.Contains("sprite ui_map_btn_locked  (Btn_3)", screen);
	}

	// J07 rule: a consumable in stock is used up before gold is paid; All_in_one stands for all of
	// them; without the gold nothing starts and no heart is taken.
	[Fact]
	public void ConsumablesComeFromStockOrGoldAndAShortageStartsNothing() {
		Session s = At(2, User(2000, 5, 0, "0#0#1#0#0#0#0#0"));
		s.Do("tap UI/Item_select/Gold", "tap UI/Item_select/StartBtn", "wait 1");
		Assert.Equal(2000, User().Gold);
		Assert.Equal(0, User().getConsumable(Values.CS_TYPE.Gold));
		Assert.Equal(0.1f, Info.getTotalBonus().GameGold - User().LvlBonus.GameGold, 3);

		s = At(2, User(5000, 5));
		s.Do("tap UI/Item_select/AllInOne", "tap UI/Item_select/StartBtn", "wait 1");
		Assert.Equal(5000 - PriceController.CS(Values.CS_TYPE.All_in_one).gold, User().Gold);
		Bonus bonus = Info.getTotalBonus();
		Assert.True(Info.canUseWin() && bonus.BoostStart == 500 && bonus.Experience >= 0.2f && bonus.GameScore >= 0.1f);

		s = At(2, User(500, 5));
		Assert.Contains(Session.Label("Not enough coins!", "Text"), s.Do("tap UI/Item_select/Boost", "tap UI/Item_select/StartBtn", "wait 1", "show"));
		Assert.Equal(5, User().Life);
		Assert.Equal(500, User().Gold);
		Assert.Null(Runner);
	}

	// J14 rule: without the gems the dialog's yes resurrects nobody and says so (its OK opens the gem
	// shop); back on the dialog, no ends the run.
	[Fact]
	public void ResurrectIsRefusedWithoutGems() {
		Session s = At(2);
		Start(s);
		s.Do("wait 11");
		Assert.Contains(Session.Label("Not enough gems!", "Text"), s.Do("tap UI/Resurrect/YesBtn", "wait 1", "show"));
		Assert.Equal(5, User().Gem);
		Assert.Equal(PlayerController.playerAction.dead, Runner.currentAction);
		Assert.Contains("view Gem", s.Do("tap UI/Dialog/OkBtn", "wait 1", "show"));
		Assert.Contains("view Resurrect", s.Do("tap UI/Gem/BackBtn", "wait 1", "show"));
		Assert.Contains("view Result", s.Do("tap UI/Resurrect/NoBtn", "wait 1", "show"));
		Assert.Equal(5, User().Gem);
	}

	// J15 rule: the next stage opens only when the stage's mission is cleared (400 m on stage 2),
	// and stays open after a restart.
	[Fact]
	public void TheNextStageOpensOnlyOnAClearedMission() {
		Session s = At(2);
		Start(s);
		Assert.True(Steer(s, () => Info.distance > 300f));
		s.Do("tap UI/In_game/PauseBtn", "tap UI/Pause/QuitBtn", "wait 1", "tap UI/Result/TitleBtn", "wait 2");
		Assert.True(ValrelioStageInfoController.GetInstance().getAllValrelioStageInfo()[2].mbLock);

		s.Do("tap UI/Title_Main/StageSelectBtn", "wait 1", "tap UI/Stage_select/Btn_2", "wait 1");
		Start(s);
		Assert.True(Steer(s, () => Info.distance > 410f));
		s.Do("tap UI/In_game/PauseBtn", "tap UI/Pause/QuitBtn", "wait 1", "tap UI/Result/TitleBtn", "wait 2");
		s = s.Restart();
		s.Login();
		Assert.Contains("sprite ui_map_btn_available  (Btn_3)", s.Do("tap UI/Title_Main/StageSelectBtn", "wait 1", "show"));
	}

	// J08 rule: tilted into a turn (stage 4's first), the runner takes it where the tilt matches,
	// without skipping ahead along the tile.
	[Fact]
	public void ATiltIntoATurnDoesNotSkipTheRunnerAhead() {
		Session s = At(4);
		Start(s);
		RoadController road = RoadController.GetInstance();
		Assert.True(Steer(s, () => road.getCurrentCell().getNext(RoadCell.cellDirection.invalid).type == RoadCell.CellType.L_Tile));
		RoadCell turn = road.getCurrentCell().getNext(RoadCell.cellDirection.invalid);
		s.Do(RoadCell.IsTurningLeft(turn.direction, RoadCell.cellDirection.invalid) ? "tilt -0.15" : "tilt 0.15");
		float last = 0f, most = 0f;
		Assert.True(Steer(s, () => {
			if(road.getCurrentCell() == turn) {
				most = Mathf.Max(most, Runner.cellProgress - last);
			}
			last = Runner.cellProgress;
			return road.getCurrentCell().num > turn.num;
		}));
		// a frame's run is about 0.045 of the tile
		Assert.InRange(most, 0.04f, 0.05f);
		Assert.Equal(PlayerController.playerAction.running, Runner.currentAction);
	}

	// J08 rule: with the road's half tiles doubled, a half tile of the stage's pattern comes twice,
	// not on and on (stage 21 has one near the start).
	[Fact]
	public void HalfTilesComeInPairs() {
		Session s = At(21);
		RoadController.GetInstance()._config.doubleHalfTileLength = true;
		string road = " ";
		RoadController.OnCellCreated += (cell, n, queue, type) => road += cell.type + " ";
		Start(s);
		s.Do("wait 2");
		Assert.Contains(" I_Tile I_Tile_Half_Rear_L I_Tile_Half_Rear_L I_Tile ", road);
	}
}
