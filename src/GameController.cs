using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Singleton of the game scene that owns the game state and runs a run: it pays and starts a
/// stage, applies powerups, the start dash and bought wings, offers a resurrection, hands the
/// rewards out at the result and goes back to the menu.
/// </summary>
public class GameController : MonoBehaviour {
	public enum gameState {
		none,
		title,
		menu,
		playing,
		pause
	}

	public static System.Action<gameState, gameState> OnGameStateChanged;
	public static System.Action OnPrepareRun;
	public static System.Action OnEndRun;
	public static System.Action OnWingBought;

	public GameMode mode;
	/// <summary>
	/// One runner per role, indexed by RolesController.CurrentRoleIndex.
	/// </summary>
	public PlayerController[] runners;
	public ChaserController chaser;
	/// <summary>
	/// Seconds a picked powerup lasts; the run's Bonus PropBoostTime, PropInvisibilityTime and
	/// PropMagnetTime add to it (the roles and equipment describe them as seconds longer).
	/// </summary>
	public float powerupTime = 10f;

	static GameController _instance;
	static gameState _state;
	PlayerController _player;
	/// <summary>
	/// True from the preparation of a run until its result.
	/// </summary>
	bool _inRun;
	/// <summary>
	/// True while a start or restart pays and builds the road, so a second tap does nothing.
	/// </summary>
	bool _starting;

	public static GameController GetInstance () {
		return _instance;
	}

	public static gameState GetCurrentGameState () {
		return _state;
	}

	public PlayerController getCurrentPlayer () {
		return _player;
	}

	void Awake () {
		_instance = this;
		_state = gameState.title;

		MenuController.OnStageStart += ev_stageStart;
		MenuController.OnStageRestart += ev_stageRestart;
		MenuController.OnPause += ev_pause;
		MenuController.OnResume += ev_resume;
		MenuController.OnStageEnd += ev_stageEnd;
		MenuController.OnRunReturnTitle += ev_runReturnTitle;
		MenuController.OnUseConsumable += ev_useConsumable;
		MenuController.OnGuestLogin += ev_guestLogin;
		PowerupsController.PowerupEvent += ev_powerup;
		PlayerController.PlayerEvent += ev_playerEvent;
		RoadController.OnCellAdvanced += ev_cellAdvanced;
	}

	void OnDestroy () {
		_instance = null;

		MenuController.OnStageStart -= ev_stageStart;
		MenuController.OnStageRestart -= ev_stageRestart;
		MenuController.OnPause -= ev_pause;
		MenuController.OnResume -= ev_resume;
		MenuController.OnStageEnd -= ev_stageEnd;
		MenuController.OnRunReturnTitle -= ev_runReturnTitle;
		MenuController.OnUseConsumable -= ev_useConsumable;
		MenuController.OnGuestLogin -= ev_guestLogin;
		PowerupsController.PowerupEvent -= ev_powerup;
		PlayerController.PlayerEvent -= ev_playerEvent;
		RoadController.OnCellAdvanced -= ev_cellAdvanced;
	}

	void Start () {
		toMenu();
	}

	/// <summary>
	/// MenuController adds Title_Main only when the view group changes to Title with the state
	/// menu; title to menu keeps the group, so Title_Main is added here as it would (AddView skips
	/// a view already on the stack), and a guest stays on the bare title.
	/// </summary>
	void toMenu () {
		setState(gameState.menu);
		if (mode != GameMode.Guest) {
			MenuController.GetInstance().AddView(UIViewType.Title_Main, true);
		}
	}

	void setState (gameState state) {
		if (state == _state) {
			return;
		}
		gameState oldState = _state;
		_state = state;
		if (OnGameStateChanged != null) {
			OnGameStateChanged(oldState, state);
		}
	}

	void ev_guestLogin () {
		mode = GameMode.Guest;
	}

	void ev_stageStart (List<Values.CS_TYPE> consumables) {
		if (_starting || _inRun) {
			return;
		}
		StartCoroutine(startRun(consumables ?? new List<Values.CS_TYPE>(), false));
	}

	/// <summary>
	/// A restart is a new run of the same stage: it pays a heart again, while the consumables chosen
	/// at the start stay in GameInfoController (startGame keeps them).
	/// </summary>
	void ev_stageRestart () {
		if (_starting || _player == null) {
			return;
		}
		StartCoroutine(startRun(new List<Values.CS_TYPE>(), true));
	}

	/// <summary>
	/// Pays a heart and each consumable not in stock (All_in_one stands for all of them); a
	/// shortage shows MenuController's popup and starts nothing.
	/// </summary>
	IEnumerator startRun (List<Values.CS_TYPE> consumables, bool restart) {
		UserController user = UserController.getInstance();
		PriceSingle price = PriceController.Heart();
		foreach (Values.CS_TYPE type in consumables) {
			if (user.getConsumable(type) <= 0) {
				price = price + PriceController.CS(type);
			}
		}
		if (user.Life < price.heart) {
			MenuController.GetInstance().ShowNotEnoughHeartsPopup();
			yield break;
		}
		if (!PriceController.Instance.Buyable(price, true)) {
			yield break;
		}
		_starting = true;
		yield return StartCoroutine(PriceController.Instance.Buy(price));

		foreach (Values.CS_TYPE type in consumables) {
			if (user.getConsumable(type) > 0) {
				user.addConsumable(type, -1);
			}
			for (Values.CS_TYPE t = Values.CS_TYPE.Wing; t < Values.CS_TYPE.All_in_one; t++) {
				if (t == type || type == Values.CS_TYPE.All_in_one) {
					GameInfoController.GetInstance().setConsumables(t);
				}
			}
		}

		if (restart) {
			endRun();
		} else {
			mode = ValrelioStageInfoController.GetInstance().getCurStage() == 1 ? GameMode.Tutorial : GameMode.Normal;
		}

		GameInfoController.GetInstance().startGame();

		int index = RolesController.getInstance().CurrentRoleIndex;
		for (int i = 0; i < runners.Length; i++) {
			runners[i].gameObject.SetActive(i == index);
		}
		_player = runners[index];

		RoadController road = RoadController.GetInstance();
		yield return StartCoroutine(road.init_async(road.roadThemes[0].themeName));

		_player.reset();
		chaser.reset();
		_inRun = true;
		setState(gameState.pause);
		MenuController.GetInstance().PopAllViews();
		if (OnPrepareRun != null) {
			OnPrepareRun();
		}
		// The countdown ends with MenuController.OnResume, which starts the play.
		MenuController.GetInstance().AddView(UIViewType.Resume);
		_starting = false;
	}

	void endRun () {
		_inRun = false;
		RoadController.GetInstance().cleanup();
		_player.UnHook();
		if (OnEndRun != null) {
			OnEndRun();
		}
	}

	void ev_pause () {
		if (_state == gameState.playing) {
			setState(gameState.pause);
		}
	}

	void ev_resume () {
		if (_inRun) {
			setState(gameState.playing);
		}
	}

	void ev_stageEnd () {
		showResult();
	}

	void ev_powerup (PowerupsController.PowerupType type, Vector3 pos) {
		Bonus bonus = GameInfoController.GetInstance().getTotalBonus();
		_player.pickPowerup(type);
		if (type == PowerupsController.PowerupType.Boost) {
			_player.startBoost(powerupTime + bonus.PropBoostTime);
		} else if (type == PowerupsController.PowerupType.Invisible) {
			_player.startInvisible(powerupTime + bonus.PropInvisibilityTime);
		} else if (type == PowerupsController.PowerupType.Magnet) {
			_player.startMagnet(powerupTime + bonus.PropMagnetTime);
		}
	}

	void ev_useConsumable (string id) {
		GameInfoController info = GameInfoController.GetInstance();
		if (id == "cbst") {
			if (info.canUseBoost()) {
				// BoostStart is in metres; a boosting runner covers playerBoostingSpeed cells of
				// roadDistancePerCell metres a second.
				float metres = info.getTotalBonus().BoostStart;
				info.useBoost();
				_player.startBoost(metres / (GlobalSettings.GetInstance().playerBoostingSpeed * GlobalSettings.GetInstance().roadDistancePerCell));
			}
		} else if (id == "wing") {
			if (!info.canUseWin()) {
				StartCoroutine(buyWing());
			}
		}
	}

	/// <summary>
	/// The Wing dialog pauses the run; the wing is paid for and worn only on yes with the gold
	/// there, and the run goes on from the Pause view.
	/// </summary>
	IEnumerator buyWing () {
		PriceSingle price = PriceController.CS(Values.CS_TYPE.Wing);
		yield return StartCoroutine(MenuController.GetInstance().ShowConfirmDialog(string.Empty, price.gold.ToString(), Localization.instance.Get("Cancel").ToUpper(), Localization.instance.Get("Wing"), UIViewType.Wing));
		if (MenuController.GetInstance().confirmResponse && PriceController.Instance.Buyable(price, true)) {
			StartCoroutine(PriceController.Instance.Buy(price));
			GameInfoController.GetInstance().setConsumables(Values.CS_TYPE.Wing);
			if (OnWingBought != null) {
				OnWingBought();
			}
		}
	}

	void ev_playerEvent (PlayerController.playerEventType type, PlayerController player) {
		if (type == PlayerController.playerEventType.playerDied && player == _player && _inRun) {
			StartCoroutine(offerResurrect());
		}
	}

	/// <summary>
	/// The dialog's positive button only closes it when the gems are there; its negative button
	/// ends the run.
	/// </summary>
	IEnumerator offerResurrect () {
		PriceSingle price = PriceController.Res();
		yield return StartCoroutine(MenuController.GetInstance().ShowResurrectDialog(price.gems, () => PriceController.Instance.Buyable(price, true)));
		if (MenuController.GetInstance().confirmResponse && PriceController.Instance.Buyable(price, false)) {
			yield return StartCoroutine(PriceController.Instance.Buy(price));
			setState(gameState.pause);
			_player.resurrect();
			GameInfoController.GetInstance().resurrect(false);
			MenuController.GetInstance().AddView(UIViewType.Resume);
		} else {
			showResult();
		}
	}

	/// <summary>
	/// The tutorial mission (progress 0 in missionProgress) is done when the runner enters the
	/// tunnel that TutorialController's last phase queues.
	/// </summary>
	void ev_cellAdvanced (RoadCell cell) {
		if (mode == GameMode.Tutorial && _inRun && cell.type == RoadCell.CellType.I_Tile_TunnelInterior_before) {
			ValrelioStageInfoController.GetInstance().getCurValrelioStageInfo().mbClear = true;
			ValrelioStageInfoController.GetInstance().saveClear();
			showResult();
		}
	}

	/// <summary>
	/// Gives the run's gold and experience before the Result view reads canLevelUp, and opens the
	/// next stage once the mission is cleared.
	/// </summary>
	void showResult () {
		if (!_inRun) {
			return;
		}
		_inRun = false;
		setState(gameState.pause);

		UserController user = UserController.getInstance();
		user.addGold(GameInfoController.GetInstance().getTotalGold());
		user.addExperience(GameInfoController.GetInstance().getTotalExperience());
		user.saveData();

		MenuController.GetInstance().PopAllViews();
		MenuController.GetInstance().AddView(UIViewType.Result);

		ValrelioStageInfoController stages = ValrelioStageInfoController.GetInstance();
		if (stages.getCurValrelioStageInfo().mbClear || stages.missionProgress() >= 1f) {
			stages.setNextStageLockState(false);
		}
	}

	/// <summary>
	/// The title state puts the camera back on the title before the menu opens again.
	/// </summary>
	void ev_runReturnTitle () {
		if (_player == null || _starting) {
			return;
		}
		endRun();
		setState(gameState.title);
		StartCoroutine(returnToMenu());
	}

	/// <summary>
	/// A frame later, so the result's own handler of the same button (finishGame) has recorded the
	/// run's ranking score before the main menu draws the ranking.
	/// </summary>
	IEnumerator returnToMenu () {
		yield return null;
		toMenu();

		UserController user = UserController.getInstance();
		if (user.canLevelUp()) {
			user.levelUp();
			MenuController.GetInstance().AddView(UIViewType.Lvl_popup, false);
		}
	}
}
