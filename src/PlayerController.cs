/*
 * Drives the runner character in a Unity scene. Update hooks swipe input on the first playing
 * frame and calls updateProgress each frame. That method ticks the powerup timers, asks the
 * current road cell's collider for a collision result, and moves progress through the cell. When
 * progress reaches 1 it hands over to the next cell through RoadController, then builds the
 * transform from the cell pose plus jump, tilt and flight offsets. Swipes set a pending turn, jump
 * or duck; an action that can't start yet is queued. die starts a timed dying state that Update
 * counts down, ending in a wing resurrection or in dead and a playerDied event.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour
{
	public delegate void PlayerEventHandler (PlayerController.playerEventType eventType, PlayerController player);

	/// <summary>
	/// Raised through raiseEvent with the event kind and this controller: newCell on every cell
	/// change, stateChange on every live frame of updateProgress, plus playerStumbled and
	/// playerDied.
	/// </summary>
	public static System.Action<playerEventType, PlayerController> PlayerEvent;

	/// <summary>
	/// Invoked by playAnimation with the clip name; queued plays do not raise it.
	/// </summary>
	public static System.Action<string> OnStartAnimation;
	/// <summary>
	/// Raised by startBoost every time it accepts a duration, including when it only extends a
	/// running boost.
	/// </summary>
	public static System.Action OnBoostStarted;
	public static System.Action OnResurrected;
	public static System.Action OnDie;


	/// <summary>
	/// getPowerupState reports one value by priority: boost first, then invisibility, then magnet.
	/// </summary>
	public enum PlayerPowerupState
	{
		none,
		boost,
		invisibility,
		magnet
	}

	/// <summary>
	/// dying is the timed state that die starts and dead is the final one; jumping, sliding and
	/// stumble return to running once their timers reach zero.
	/// </summary>
	public enum playerAction
	{
		running,
		jumping,
		sliding,
		stumble,
		dying,
		dead
	}

	/// <summary>
	/// Reported by the current cell's collider. NoJumpGapOnlyJust and noLeanStumble only trip the
	/// player in updateProgress; every other non-none value can kill, and die picks its animation
	/// and sound from it.
	/// </summary>
	public enum playerCollisionResult
	{
		none,
		noTurn,
		noJumpObstacle,
		noJumpGap,
		noJumpGapAlmost,
		NoJumpGapOnlyJust,
		noLean,
		noLeanStumble,
		noDuck,
		hitBomb,
		caughtByMonster,
		noStamina
	}

	public enum playerEventType
	{
		playerDied,
		CellMessage,
		stateChange,
		newCell,
		playerStumbled
	}

	public bool debug;
	/// <summary>
	/// When set, killPlayer does nothing, cell collisions are not checked, and updateProgress
	/// chooses turns at junctions itself.
	/// </summary>
	public bool auto;

	public string playerCharacter;

	public Transform rootTransform;

	/// <summary>
	/// Index 0 is the default run clip; later entries are alternates picked by
	/// playRandomRunAnimation.
	/// </summary>
	public List<AnimationClip> clipsRun;

	public List<AnimationClip> clipsJump;
	public AnimationCurve curveJump;
	/// <summary>
	/// When true, curveJump shapes the jump height instead of the global default curve or the
	/// built-in parabola.
	/// </summary>
	public bool hasCustomJumpCurve;

	public List<AnimationClip> clipsDuck;

	public List<AnimationClip> clipsStumble;

	/// <summary>
	/// Index 0 is the default idle; the remaining clips form the pool used by
	/// playRandomIdleAnimation.
	/// </summary>
	public List<AnimationClip> clipsIdle;
	public bool autoRandomPlayIdle = true;
	/// <summary>
	/// Idle clips available to draw; the clip currently playing is held out of the pool until the
	/// next draw puts it back.
	/// </summary>
	private List<AnimationClip> _clipsRemainingIdle = new List<AnimationClip>();
	private AnimationClip _clipsCurrentIdle;

	public List<AnimationClip> clipsActivated;

	public AnimationClip clipDieGap;
	public AnimationClip clipDieWall;
	public AnimationClip clipDieDuck;
	public AnimationClip clipDieJump;
	public AnimationClip clipDieBomb;
	public AnimationClip clipDieMonster;

	public AnimationClip clipStandby;
	/// <summary>
	/// Cycled together with clipStandby in LateUpdate.
	/// </summary>
	public List<AnimationClip> clipsStandbyAlternate;

	public AnimationClip clipActive;

	private AudioClip audioSlide;
	private AudioClip audioFall;
	private AudioClip audioJump;
	private AudioClip audioSplat;
	private AudioClip audioStumble;
	private AudioClip audioTurn;
	private AudioClip audioCaughtByBear;
	private AudioClip audioPickPowerup;
	private AudioClip audioShield;

	public GameObject boostingBird;

	public EffectParticle effect_boost;
	public EffectParticle effect_magnet;
	public EffectParticle effect_invisible;
	public GameObject effect_slide;
	public GameObject effect_crash;
	public GameObject effect_splash;
	public GameObject effect_resurrection;
	public GameObject effect_enableWings;
	public GameObject effect_thruObstacleAtBoost;
	public GameObject effect_pickPowerup;
	public GameObject effect_pickStamina;

	public DynamicMat[] dynamicMats;

	public string pickUpPowerUpSFXName = "penguin_yeah";

	public GameObject angelWings;

	public GameObject p_helmetCollision;
	public GameObject p_shieldCollision;
	public GameObject p_bootsCollision;

	/// <summary>
	/// Chance per finished run loop of switching to an alternate run clip, and the minimum number
	/// of seconds between two such switches.
	/// </summary>
	public float alternativeRunAnimationWeight = 0.20f;
	public float alternativeRunAnimationTime = 3.0f;
	private float lastAlternativeRunAnimationTime;

	public Transform parent_helmet;
	public Transform parent_shield;
	public Transform parent_boots;

	public List<Transform> helmetUpgrades;
	public List<Transform> shieldUpgrades;
	public List<Transform> bootsUpgrades;

	private GameObject _bird;

	private GameObject _helmet;
	private GameObject _shield;
	private GameObject _boots;
	private Animation _bootsAnimation;

	/// <summary>
	/// Mirrored by playAnimation and playAnimationQueued; the loops over this list start from its
	/// second entry.
	/// </summary>
	public List<Animation> bootsAnimation;
	public List<SkinnedMeshRenderer> boots;

	/// <summary>
	/// When false, LateUpdate enables the Animation component only while the game state is playing.
	/// </summary>
	public bool isRenderCharacter;

	private RoadCell.cellDirection _currentDirection;
	public RoadCell.cellDirection currentDirection {
		get {
			return _currentDirection;
		}
		set {
			_currentDirection = value;
		}
	}

	/// <summary>
	/// Direction the player will leave the current cell by. Swipes set it, the cell advance uses
	/// it, and past 0.6 of a cell it becomes currentDirection.
	/// </summary>
	private RoadCell.cellDirection _pendingDirection;
	public RoadCell.cellDirection pendingDirection {
		get {
			return _pendingDirection;
		}
		set {
			_pendingDirection = value;
		}
	}

	/// <summary>
	/// A turn swiped before the current cell allows it, but valid on the next cell, is parked here
	/// and applied right after the next advance.
	/// </summary>
	private RoadCell.cellDirection _nextPendingDirection;
	private bool _isPendingNextDirection;

	private playerAction _currentAction;
	public playerAction currentAction {
		get {
			return _currentAction;
		}
		set {
			_currentAction = value;
		}
	}

	private playerCollisionResult _deathReason;
	public playerCollisionResult deathReason {
		get {
			return _deathReason;
		}
		set {
			_deathReason = value;
		}
	}

	/// <summary>
	/// Fraction of the current cell covered, 0 on entry; reaching 1 moves to the next cell and
	/// carries the overflow over.
	/// </summary>
	private float _cellProgress;
	public float cellProgress {
		get {
			return _cellProgress;
		}
		set {
			_cellProgress = value;
		}
	}

	private float _cellProgressLastFrame;
	public float cellProgressLastFrame {
		get {
			return _cellProgressLastFrame;
		}
		set {
			_cellProgressLastFrame = value;
		}
	}

	/// <summary>
	/// True only in the frame in which updateProgress moved into a new cell.
	/// </summary>
	private bool _cellProgressAdvancedThisFrame;
	public bool cellProgressAdvancedThisFrame {
		get {
			return _cellProgressAdvancedThisFrame;
		}
		set {
			_cellProgressAdvancedThisFrame = value;
		}
	}

	/// <summary>
	/// Looked up from RoadController on every access; nothing is cached here.
	/// </summary>
	public RoadCell currentCell {
		get {
			return RoadController.GetInstance().getCurrentCell();
		}
	}

	/// <summary>
	/// The jump, duck and stumble values each count down from 1 to 0 over their configured times;
	/// any value above 0 means that action is still running.
	/// </summary>
	private float _playerJump;
	private float _playerDuck;
	private float _playerStumble;
	private float _playerVelocityY;
	/// <summary>
	/// Set once the early turn snap in updateProgress has fired for this cell; cleared on advance
	/// and in reset.
	/// </summary>
	private bool _turnedThisCell;

	private float _playerSpeed;
	public float playerSpeed {
		get {
			return _playerSpeed;
		}
	}

	private float _tilt;
	public float tilt {
		get {
			return _tilt;
		}
	}

	/// <summary>
	/// Converts this frame's progress gain into road distance, e.g. 0.05 progress × 10 units per
	/// cell × zScale 2 = 1 unit. After an advance both progress values are already rescaled to the
	/// new cell, so the difference stays consistent.
	/// </summary>
	public float distanceTravelledThisFrame {
		get {
			return (_cellProgress - _cellProgressLastFrame) * GlobalSettings.GetInstance().roadDistancePerCell * currentCell.zScale;
		}
	}

	/// <summary>
	/// Lateral offset at full tilt input; with maxMobileAccelerationX at 0.15, an accelerometer x
	/// of 0.15 or more gives a target tilt of 0.4.
	/// </summary>
	private float xExtent = 0.4f;
	private Vector3 _targetPosition;
	private float _targetTilt;
	private float maxMobileAccelerationX = 0.15f;

	/// <summary>
	/// Keeps InputEvent from being subscribed twice; UnHook clears it so Update subscribes again on
	/// the next playing frame.
	/// </summary>
	private bool _eventsHooked;
	/// <summary>
	/// Seconds left in the dying state; counted down by Update.
	/// </summary>
	private float _deathTimeOut;
	/// <summary>
	/// A jump or duck asked for while another is still running; updateProgress starts it once the
	/// running one ends.
	/// </summary>
	private bool _pendingJump;
	private bool _pendingDuck;
	private int _cellsTraversed;

	private bool _isInvisible;
	public bool isInvisible {
		get {
			return _isInvisible;
		}
	}

	/// <summary>
	/// Duration given at the latest start, used as the denominator in getInvPortionLeft; the boost
	/// and magnet start fields play the same role.
	/// </summary>
	private float _invisTimeStart;

	private float _invisTimer;

	private bool _isBoosting;
	public bool isBoosting {
		get {
			return _isBoosting;
		}
	}

	private float _boostTimeStart;

	private float _boostTimer;

	private bool _isInvincible;
	public bool isInvincible {
		get {
			return _isInvincible;
		}
	}

	private float _invincibleTimer;

	private bool _magnetActive;
	public bool magnetActive {
		get {
			return _magnetActive;
		}
	}

	private float _magnetTimeStart;

	private float _magnetTimer;

	/// <summary>
	/// Set to 1 by wings and counted down in seconds by updateWings.
	/// </summary>
	private float _angelic;

	private float _nextHelmVincibleTime;
	private float _nextShieldVincibleTime;
	private float _nextBootsVincibleTime;
	/// <summary>
	/// Time.time before which further non-stumble collisions are ignored after one has been
	/// absorbed; each absorbed hit pushes it upgradeInvincibleInterval ahead.
	/// </summary>
	private float _nextBoostVincibleTime;

	public float upgradeInvincibleInterval = 0.2f;
	/// <summary>
	/// Live particle effect per powerup type, parented to the player; pickPowerup destroys the old
	/// entry first, so there is at most one per type.
	/// </summary>
	private Dictionary<PowerupsController.PowerupType,EffectParticle> _effects = new Dictionary<PowerupsController.PowerupType, EffectParticle>();

	/// <summary>
	/// Speed captured at a wing resurrection; updateProgress climbs back toward it faster than
	/// normal acceleration. It is 0 otherwise.
	/// </summary>
	private float _speedAtDeath;
	private float _resSpeedLerpTimer;

	/// <summary>
	/// Turns the character's Animation back on together with the mirrored boots animations;
	/// OnDisable switches them off, null-checking the boots.
	/// </summary>
	private void OnEnable ()
	{
		GetComponent<Animation>().enabled = true;
		for (int i = 1; i < bootsAnimation.Count; i++) {
			bootsAnimation[i].enabled = true;
		}
	}

	private void OnDisable ()
	{
		GetComponent<Animation>().enabled = false;
		for (int i = 1; i < bootsAnimation.Count; i++) {
			if (bootsAnimation[i] != null) {
				bootsAnimation[i].enabled = false;
			}
		}
	}

	/// <summary>
	/// Creates a camera point child when none is assigned and lines it up with the player;
	/// updateProgress moves it every frame.
	/// </summary>
	private void Awake ()
	{
		if (camPt == null) {
			camPt = new GameObject().transform;
			camPt.parent = transform;
		}
		
		camPt.position = transform.position;
		camPt.rotation = transform.rotation;
	}

	/// <summary>
	/// Loads the sound clips by name, sets clip speeds and wrap modes, applies the saved volume,
	/// and fills the idle pool with every idle clip except the first.
	/// </summary>
	private void Start ()
	{	
		audioSlide 			= AudioContainer.getAudioClip("game_slide");
		audioFall			= AudioContainer.getAudioClip("game_fall_hole");
		audioJump 			= AudioContainer.getAudioClip("game_jump");
		audioSplat			= AudioContainer.getAudioClip("game_hit_obstacle");
		audioStumble		= AudioContainer.getAudioClip("game_tripping");
		audioTurn			= AudioContainer.getAudioClip("game_hit_obstacle");
		audioCaughtByBear	= AudioContainer.getAudioClip("game_be_caught");
		audioPickPowerup	= AudioContainer.getAudioClip(pickUpPowerUpSFXName);
		audioShield			= AudioContainer.getAudioClip("game_shield");
		configureAnimations();
		GetComponent<AudioSource>().volume 		= PlayerData.settingsSoundVolume;

		_clipsRemainingIdle.Clear();
		for (int i = 1; i < clipsIdle.Count; i++) {
			_clipsRemainingIdle.Add(clipsIdle[i]);
		}
	}

	private void Update ()
	{
		// Input is hooked lazily on the first playing frame, so swipes are only handled during
		// play.
		if (GameController.GetCurrentGameState() == GameController.gameState.playing) {
			if (!_eventsHooked) {
				InputController.InputEvent += new InputController.InputEventHandler(InputEvent);
				_eventsHooked = true;
			}

			updateProgress();
		}

		// While dying, a wing is spent once the timeout drops below 0.1 s if one is available;
		// otherwise at 0 the state becomes dead and playerDied fires once, because this branch
		// stops running after that.
		if (currentAction == playerAction.dying && GameController.GetCurrentGameState() == GameController.gameState.playing) {
			_deathTimeOut -= Time.deltaTime;
			if ((_deathTimeOut < 0.1f) && (GameInfoController.GetInstance().canUseWin())) {
				GameInfoController.GetInstance().useWin();
				GameInfoController.GetInstance().resurrect(true);
				resurrectWithWing();
			}
			else if (_deathTimeOut <= 0f) {
				currentAction = playerAction.dead;
				raiseEvent(playerEventType.playerDied, this);
			}
		}

		// Runs in every game state, not only during play.
		updateShadow();
	}

	/// <summary>
	/// Revives at half speed, e.g. 20 becomes 10, and stores 20 so updateProgress climbs back at
	/// 0.001 per frame. Grants resInvincibleTime of invincibility and shows the wings before the
	/// shared resurrect steps.
	/// </summary>
	public void resurrectWithWing ()
	{	
		_speedAtDeath = _playerSpeed;
		_angelic = 1;
		_resSpeedLerpTimer = 0;
		makeInvincible(GlobalSettings.GetInstance().resInvincibleTime);
		_playerSpeed = _playerSpeed * 0.5f;
		angelWings.SetActive(true);
		resurrect();
	}

	/// <summary>
	/// Puts the player at the start of a fresh cell: progress is zeroed, the road advances with an
	/// invalid direction, and changeCell raises newCell and counts the cell.
	/// </summary>
	public void resurrect ()
	{
		createEffect(effect_resurrection);
		_cellProgress = 0;
		_cellProgressLastFrame = 0;
		RoadController.GetInstance().advance(RoadCell.cellDirection.invalid);
		changeCell(RoadController.GetInstance().getCurrentCell().getNext(pendingDirection));
		currentAction = playerAction.running;
		if (!_isBoosting) {
			playAnimation(clipsRun[0].name);	
		}
		// Taken after the advance, so both directions come from the new cell's exit at 0.75
		// progress.
		currentDirection = pendingDirection = RoadController.GetInstance().getCurrentCell()._getCellProgressDirection(0.75f);
		AudioController.GetInstance().PlaySE("game_resurrect");
		if(OnResurrected != null)
			OnResurrected();
	}

	private void LateUpdate ()
	{
		if (!isRenderCharacter) {
			GetComponent<Animation>().enabled = (GameController.GetCurrentGameState() == GameController.gameState.playing);
		}
	    // A run clip at full weight that has finished one loop is wound back a loop and swapped for
	    // a freshly chosen run clip, once a loop.
	    for (int i = 0; i < clipsRun.Count; i++)
	    {
	        if (GetComponent<Animation>()[clipsRun[i].name].weight == 1 && GetComponent<Animation>()[clipsRun[i].name].normalizedTime >= 1)
	        {
	            GetComponent<Animation>()[clipsRun[i].name].normalizedTime -= 1;
	            playRandomRunAnimation();
                break; 
	        }
        }

        // Standby clips rotate: whenever one reaches 90% of its length, a different one is chosen
        // at random.
        if (clipsStandbyAlternate.Count != 0)
		{
		    // Index -1 stands for clipStandby; 0 and up are the alternates.
		    for (int i = -1; i < clipsStandbyAlternate.Count; i++)
		    {
		        AnimationState playingState = null;
                if (i == -1)
		            playingState = GetComponent<Animation>()[clipStandby.name];
		        else 
		            playingState = GetComponent<Animation>()[clipsStandbyAlternate[i].name];

		        if (playingState.normalizedTime >= 0.9f)
		        {
		            int rand = UnityEngine.Random.Range(0, clipsStandbyAlternate.Count);
		            // Shifting indices at or below i down by one excludes the clip that just
		            // finished. With two alternates and i = 0, a roll of 0 gives -1 (standby) and
		            // 1 gives 1, so alternate 0 never repeats. With i = -1 the roll is kept, so
		            // only alternates are picked.
		            rand = (rand <= i) ? rand - 1 : rand;
                    if (rand == -1)
                        playAnimation(clipStandby.name, 1f);
		            else
                        playAnimation(clipsStandbyAlternate[rand].name, 1f);
                    break;
		        }
		    }
		}
	}

	/// <summary>
	/// A delegate built from the same method and target compares equal to the one added in Update,
	/// so this removes that subscription.
	/// </summary>
	public void UnHook ()
	{
		InputController.InputEvent -= new InputController.InputEventHandler(InputEvent);
		_eventsHooked = false;
	}

	/// <summary>
	/// Null-checked, so raising an event with no subscribers does nothing.
	/// </summary>
	private void raiseEvent(playerEventType eventType, PlayerController player)
	{
		if (PlayerEvent != null)
		{
			PlayerEvent(eventType, this);
		}
	}

	/// <summary>
	/// Tilt steering is off before the configured start cell and inside tunnel interiors;
	/// InputEvent applies the same two checks to swipes.
	/// </summary>
	public bool isControllable ()
	{
		if (currentCell.num < GlobalSettings.GetInstance().playerStartControlCellNum) {
			return false;
		}
		if (RoadController.GetInstance().getCurrentCell().isTunnelInterior) {
			return false;
		}
		return true;
	}

	public void InputEvent (InputController.inputAction action)
	{
		if (GameController.GetCurrentGameState() != GameController.gameState.playing) {
			return;
		}
		if (currentCell.num < GlobalSettings.GetInstance().playerStartControlCellNum) {
			return;
		}
		if (RoadController.GetInstance().getCurrentCell().isTunnelInterior) {
			_tilt = 0;
			return;
		}
		// Every swipe is ignored once the player is dying or dead.
		switch (action) {
		case InputController.inputAction.swipeLeft:
			if ((currentAction != playerAction.dead) && (currentAction != playerAction.dying)) {
				// A left swipe turns a quarter anticlockwise: north→west, east→north, south→east,
				// west→south. Any other currentDirection leaves pendingDirection unchanged.
				if (currentDirection == RoadCell.cellDirection.north) {
					pendingDirection = RoadCell.cellDirection.west;
				}
				if (currentDirection == RoadCell.cellDirection.east) {
					pendingDirection = RoadCell.cellDirection.north;
				}
				if (currentDirection == RoadCell.cellDirection.south) {
					pendingDirection = RoadCell.cellDirection.east;
				}
				if (currentDirection == RoadCell.cellDirection.west) {
					pendingDirection = RoadCell.cellDirection.south;
				}
				// Finds the cell the player would enter with the new direction; it is used below
				// to decide whether the turn can wait.
				RoadCell nextCell = RoadController.GetInstance().getCurrentCell().getNext(RoadController.GetInstance().getCurrentCell()._getCellProgressDirection(0.75f, pendingDirection));
				// When the current cell can't turn that way, the turn is parked for the next cell
				// if that cell allows it; otherwise a running player stumbles. In both cases
				// pendingDirection goes back to currentDirection.
				if (!RoadController.GetInstance().getCurrentCell().isValidTurnDirection(pendingDirection)) {
					if ((nextCell != null) && (nextCell.isValidTurnDirection(pendingDirection))) {
						this._isPendingNextDirection = true;
						this._nextPendingDirection = this.pendingDirection;
					}
					else {
						if (currentAction == playerAction.running) {
							stumble();
						}
					}
					pendingDirection = currentDirection;
				}
			}
			break;
		case InputController.inputAction.swipeRight:
			if ((currentAction != playerAction.dead) && (currentAction != playerAction.dying)) {
				// A right swipe turns a quarter clockwise (north→east, east→south, south→west,
				// west→north) and is handled the same way as a left swipe.
				if (currentDirection == RoadCell.cellDirection.north) {
					pendingDirection = RoadCell.cellDirection.east;
				}
				if (currentDirection == RoadCell.cellDirection.east) {
					pendingDirection = RoadCell.cellDirection.south;
				}
				if (currentDirection == RoadCell.cellDirection.south) {
					pendingDirection = RoadCell.cellDirection.west;
				}
				if (currentDirection == RoadCell.cellDirection.west) {
					pendingDirection = RoadCell.cellDirection.north;
				}
				RoadCell nextCell = RoadController.GetInstance().getCurrentCell().getNext(RoadController.GetInstance().getCurrentCell()._getCellProgressDirection(0.75f, pendingDirection));
				if (!RoadController.GetInstance().getCurrentCell().isValidTurnDirection(pendingDirection)) {
					if ((nextCell != null) && (nextCell.isValidTurnDirection(pendingDirection))) {
						this._isPendingNextDirection = true;
						this._nextPendingDirection = this.pendingDirection;
					}
					else {
						if (currentAction == playerAction.running) {
							stumble();
						}
					}
					pendingDirection = currentDirection;
				}
			}
			break;
		case InputController.inputAction.swipeUp:
			if ((currentAction != playerAction.dead) && (currentAction != playerAction.dying)) {
				// jump and duck queue themselves when they can't start yet.
				jump();
			}
			break;
		case InputController.inputAction.swipeDown:
			if ((currentAction != playerAction.dead) && (currentAction != playerAction.dying)) {
				duck();
			}
			break;
		}
	}

	/// <summary>
	/// Maps a 0..1 turn progress onto tilt. For the listed corner cells and the T cells paired with
	/// the listed exit, 0 gives -1 and 1 gives 1; otherwise 0 gives 1 and 1 gives -1. It is the
	/// inverse of getNormalizedTurnProgress for the same directions.
	/// </summary>
	public float getTiltFromInvNorProg (float invNorProg, RoadCell.cellDirection dir, RoadCell.cellDirection pendingDir)
	{
		if ((dir == RoadCell.cellDirection.north_east) || (dir == RoadCell.cellDirection.east_south) || (dir == RoadCell.cellDirection.south_west) || (dir == RoadCell.cellDirection.west_north) || ((dir == RoadCell.cellDirection.north_T) 
			&& (pendingDir == RoadCell.cellDirection.east)) || ((dir == RoadCell.cellDirection.east_T) 
				&& (pendingDir == RoadCell.cellDirection.south)) || ((dir == RoadCell.cellDirection.south_T) 
					&& (pendingDir == RoadCell.cellDirection.west)) || ((dir == RoadCell.cellDirection.west_T) 
						&& (pendingDir == RoadCell.cellDirection.north))) {
			return -1 + (2 * invNorProg);
		}
		return 1 - (2 * invNorProg);
	}

	/// <summary>
	/// Turns a tilt back into a 0..1 turn progress, e.g. tilt 0.2 in the first group gives (0.2 +
	/// 1) / 2 = 0.6, and in the second group (0.2 - 1) / -2 = 0.4.
	/// </summary>
	public float getNormalizedTurnProgress (float tilt, RoadCell.cellDirection dir, RoadCell.cellDirection pendingDir)
	{
		if ((dir == RoadCell.cellDirection.north_east) || (dir == RoadCell.cellDirection.east_south) || (dir == RoadCell.cellDirection.south_west) || (dir == RoadCell.cellDirection.west_north) || ((dir == RoadCell.cellDirection.north_T) 
			&& (pendingDir == RoadCell.cellDirection.east)) || ((dir == RoadCell.cellDirection.east_T) 
				&& (pendingDir == RoadCell.cellDirection.south)) || ((dir == RoadCell.cellDirection.south_T) 
					&& (pendingDir == RoadCell.cellDirection.west)) || ((dir == RoadCell.cellDirection.west_T) 
						&& (pendingDir == RoadCell.cellDirection.north))) {
			return (tilt + 1) / 2f;
		}
		return (tilt - 1) / -2f;
	}

	/// <summary>
	/// Restores the start-of-run state: fixed start position, the stage's start speed, north
	/// heading, running, zero progress and tilt, powerups off with normal materials, and the wings
	/// hidden.
	/// </summary>
	public void reset ()
	{
		transform.position = new Vector3(0, 0.8f, -3);
		_playerSpeed = ValrelioStageInfoController.GetInstance().getCurValrelioStageInfo().mStartSpeed;
		configureAnimations();
		_cellProgress = 0;
		_cellProgressLastFrame = 0;
		_tilt = 0;
		currentDirection = RoadCell.cellDirection.north;
		pendingDirection = RoadCell.cellDirection.north;
		transform.rotation = Quaternion.identity;
		currentAction = playerAction.running;
		_deathTimeOut = 0;
		_cellsTraversed = 0;
		this._isInvisible = false;
		this._isInvincible = false;
		for (int i = 0; i < dynamicMats.Length; i++) {
			dynamicMats[i].renderer.material = dynamicMats[i].matNormal;
		}
		this._magnetActive = false;
		this._isBoosting = false;
		this._angelic = 0;
		_speedAtDeath = 0;
		enableWings(false);
		_turnedThisCell = false;
	}

	public void changeCell (RoadCell newCell)
	{
		raiseEvent(playerEventType.newCell, this);
		_cellsTraversed++;
	}

	/// <summary>
	/// In auto mode the call is ignored; otherwise the reason is stored first, because die chooses
	/// its animation and sound from deathReason.
	/// </summary>
	public void killPlayer (playerCollisionResult dR)
	{
		if (auto) {
			return;
		}
		deathReason = dR;
		die();
	}

	/// <summary>
	/// Spawns the prefab at the player's pose and parents it to the player so it follows the
	/// character.
	/// </summary>
	private GameObject createEffect (GameObject prefab)
	{
		GameObject effectObj = ((Instantiate(prefab, transform.position, transform.rotation) as GameObject));
		effectObj.transform.parent = transform;
		return effectObj;
	}

	/// <summary>
	/// A shorter duration never cuts an active invincibility: with 3 s left, a call with 1 s is
	/// ignored while a call with 5 s sets the timer to 5. Materials are reset only when
	/// invincibility switches from off to on.
	/// </summary>
	public void makeInvincible (float time)
	{
		if (_isInvincible && (time < _invincibleTimer)) {
			return;
		}

		_invincibleTimer = time;
		if (!_isInvincible) {
			_isInvincible = true;
			setMat(0);
		}
	}

    /// <summary>
    /// Follows the same shorter-duration rule and returns false when the call is ignored. The first
    /// start spawns the bird as a child and plays the boost clip; an extension only resets both
    /// timers, so getBstPortionLeft starts again from 1.
    /// </summary>
    public bool startBoost(float time, bool playSE = true)
    {
        if (_isBoosting && time < _boostTimer)
        {
            return false;
        }

        if (playSE)
        {
            AudioController.GetInstance().PlaySE("game_boost");
        }

        if (!_isBoosting)
        {
            this._isBoosting = true;
            this._bird = UnityEngine.Object.Instantiate(boostingBird);
            this._bird.transform.position = transform.position;
            this._bird.transform.rotation = transform.rotation;
            this._bird.transform.parent = transform;
            this._bird.transform.localScale = new Vector3(1, 1, 1);
            this.playAnimation("boost");
            this.setMat(0);
        }


        _boostTimeStart = time;
        _boostTimer = time;
	    if (OnBoostStarted != null)
	        OnBoostStarted();
        return true;
    }

	/// <summary>
	/// Same duration rule; the sound plays before the state changes, and only the first start swaps
	/// in the invisible materials.
	/// </summary>
	public void startInvisible (float time, bool playSE=true)
	{
		if (_isInvisible && (time < _invisTimer)) {
			return;
		}
		if (playSE) {
			AudioController.GetInstance().PlaySE("game_invis");
		}
		this._invisTimeStart = time;
		this._invisTimer = time;
		if (!_isInvisible) {
			this._isInvisible = true;
			this.setMat(1);
		}
	}

    /// <summary>
    /// Same duration rule; nothing visual changes here, since the magnet particle comes from
    /// pickPowerup.
    /// </summary>
    public void startMagnet(float time, bool playSE = true)
    {
        if (_magnetActive && time < _magnetTimer)
        {
            return;
        }

        if (playSE)
        {
            AudioController.GetInstance().PlaySE("game_magnet");
        }
        _magnetTimeStart = time;
        _magnetTimer = time;
        if (!_magnetActive)
        {
            this._magnetActive = true;
        }
    }

	/// <summary>
	/// Showing the wings also sets _angelic to 1, hiding them leaves it alone; the wing object is
	/// null-checked.
	/// </summary>
	public void enableWings (bool state)
	{
		if (state) {
			_angelic = 1;
		}
		if (angelWings != null) {
			angelWings.SetActive(state);
		}
	}

    public PlayerPowerupState getPowerupState()
    {
    	if(isBoosting)
    		return PlayerPowerupState.boost;
    	else if(isInvisible)
    		return PlayerPowerupState.invisibility;
    	else if(magnetActive)
    		return PlayerPowerupState.magnet;
    	else
    		return PlayerPowerupState.none;
    }

	/// <summary>
	/// Per-frame movement step, called from Update during play. Order matters: timers tick, the
	/// collision is judged before progress moves, the missed-turn check runs, the early turn snap
	/// applies, speed and progress advance (possibly into the next cell), then jump, tilt, duck,
	/// stumble and auto-steering are layered onto the transform, which camPt copies.
	/// </summary>
	private void updateProgress ()
	{

		if (GameController.GetCurrentGameState() != GameController.gameState.playing) {
			return;
		}
		if (RoadController.GetInstance().getCurrentCell() == null) {
			return;
		}
		if ((this.currentAction != playerAction.dead) && (this.currentAction != playerAction.dying)) {
			raiseEvent(playerEventType.stateChange, this);
			updateInvisibility();
			updateInvincibility();
			updateBoost();
			updateMagnet();
			updateWings();
			// Skipped in auto mode and on cells without a collider.
			if ((RoadController.GetInstance().getCurrentCell().cellCollider != null) && !auto) {
				PlayerController.playerCollisionResult result = RoadController.GetInstance().getCurrentCell().cellCollider.getCollisionResult(this);
				if (result != PlayerController.playerCollisionResult.none) {
					// Near misses only trip the player; stumble itself ignores them under any
					// protective powerup.
					if (result == PlayerController.playerCollisionResult.NoJumpGapOnlyJust || result == PlayerController.playerCollisionResult.noLeanStumble) {
						stumble();
					}
					else if (Time.time > _nextBoostVincibleTime) {
						if ((!_isInvisible) && ((!_isBoosting) && (!_isInvincible))) {
							float percent = 0;
							if (UnityEngine.Random.Range(0f, 1f) < percent) {
								createEffect(effect_thruObstacleAtBoost);
								GetComponent<AudioSource>().PlayOneShot(audioShield);
								_nextBoostVincibleTime = Time.time + upgradeInvincibleInterval;
							}
							else {
								killPlayer(result);
								return;
							}
						}
						else if (!_isBoosting || !GlobalSettings.GetInstance().flightMode) {
							createEffect(effect_thruObstacleAtBoost);
							GetComponent<AudioSource>().PlayOneShot(audioShield);
							_nextBoostVincibleTime = Time.time + upgradeInvincibleInterval;
						}
					}
				}
			}

			// Saved before progress moves, so distanceTravelledThisFrame measures this frame's
			// step.
			this._cellProgressLastFrame = this._cellProgress;


			// Past 0.6 of a cell, a pending direction the cell can't take means the player ran
			// into the wall.
			if (_cellProgress > 0.6f && 
				!RoadController.GetInstance().getCurrentCell().isValidTurnDirection(this.pendingDirection)) {
					this.deathReason = PlayerController.playerCollisionResult.noTurn;
					this.die();
					return;
			}


			// On L and T cells the turn can complete early once the tilt already leans far enough
			// toward the exit. _playerTurnAmount falls from 1 at progress 1/3 to 0 at 2/3; at 0.5
			// it is 0.5, so a turn progress of 0.7 qualifies, tilt is set for 0.5, and progress
			// moves to 1/3 + (1/3)(1 - 0.7) = 0.433.
			if (_cellProgress > 0.3333333f) {
				if (this.currentCell.type == RoadCell.CellType.L_Tile || this.currentCell.type == RoadCell.CellType.T_Tile) {
					if (!this._turnedThisCell && 
						RoadController.GetInstance().getCurrentCell().isValidTurnDirection(this.pendingDirection)) {

							float normalizedTurnProgress = getNormalizedTurnProgress(this._tilt, this.currentCell.direction, this.pendingDirection);
							float _playerTurnAmount = 1 - ((this._cellProgress - 0.3333333f) / (1 / 3f));
							if (normalizedTurnProgress >= _playerTurnAmount) {
								this._tilt = this.getTiltFromInvNorProg(_playerTurnAmount, this.currentCell.direction, this.pendingDirection);
								this._cellProgress = (0.3333333f + ((1 / 3f) * (1 - normalizedTurnProgress)));
								this._turnedThisCell = true;
							}
					}
				}
			}
			// After a wing resurrection speed climbs 0.001 per frame up to the speed at death and
			// no further; otherwise it rises 0.0001 per frame. Both steps are per frame rather
			// than per second, and the stage maximum caps the result.
			if (_playerSpeed < _speedAtDeath) {
				_playerSpeed += 0.001f;
				if (_playerSpeed > _speedAtDeath) {
					_playerSpeed = _speedAtDeath;
				}
			} else {
				_playerSpeed += 0.0001f;
			}

			if (_playerSpeed > ValrelioStageInfoController.GetInstance().getCurValrelioStageInfo().mMaxSpeed) {
				_playerSpeed = ValrelioStageInfoController.GetInstance().getCurValrelioStageInfo().mMaxSpeed;
			}
			// A stumble divides speed by the slow factor, and boosting uses the fixed boost speed
			// instead. Progress is then divided by zScale: speed 10 over 0.02 s in a cell of scale
			// 2 adds 0.1.
			float zMovement = (Time.deltaTime * (
				(this._playerStumble > 0) ? (this._playerSpeed / GlobalSettings.GetInstance().playerStumbleSlowFactor) : 
				(this._isBoosting ? GlobalSettings.GetInstance().playerBoostingSpeed : this._playerSpeed)));

			this._cellProgressAdvancedThisFrame = false;
			cellProgress += zMovement / currentCell.zScale;
			if (cellProgress >= 1)
			{
				_turnedThisCell = false;

          		d_lastAdvance = Time.realtimeSinceStartup;
				
				// The old cell's zScale converts the overflow into the new cell's units: progress
				// 1.1 in a scale-2 cell entering a scale-1 cell becomes 0.1 × 2 / 1 = 0.2. The
				// last-frame value is shifted the same way, so it stays one frame behind.
				float progressScale = currentCell.zScale;
				RoadController.GetInstance().advance(pendingDirection);
				_cellProgress = this._cellProgress - 1;
				_cellProgressLastFrame = _cellProgressLastFrame - 1;
				_cellProgress = (this._cellProgress * progressScale) / currentCell.zScale;
				_cellProgressLastFrame = (this._cellProgressLastFrame * progressScale) / currentCell.zScale;
				this.changeCell(RoadController.GetInstance().getCurrentCell());
				// A turn parked by InputEvent takes effect in the cell it was meant for.
				if (_isPendingNextDirection) {
					this._isPendingNextDirection = false;
					this.pendingDirection = this._nextPendingDirection;
				}
				this._cellProgressAdvancedThisFrame = true;
			}
			if (_cellProgress > 0.6f) {
				currentDirection = pendingDirection;
			}
			// The base pose comes from the cell, then it is raised 0.8 units along the player's
			// up.
			transform.position = RoadController.GetInstance().getCurrentCell().getCellProgressPosition(
				_cellProgress, pendingDirection, currentCell.zScale, _turnedThisCell);
			transform.rotation = RoadController.GetInstance().getCurrentCell().getCellProgressRotation(
				this._cellProgress, pendingDirection, this._turnedThisCell);
			transform.Translate(Vector3.up * 0.8f);
			float verticalTranslation = 0;
			// Boosting in flight mode flies at flightHeight except on tunnel cells, and a jump in
			// progress only runs its timer out without lifting the player.
			if (this._isBoosting && GlobalSettings.GetInstance().flightMode) {
				if (currentCell.type != RoadCell.CellType.I_Tile_TunnelInterior_after && currentCell.type != RoadCell.CellType.I_Tile_TunnelInterior_before && currentCell.type != RoadCell.CellType.I_Tile_Tunnel_Entrance  && currentCell.type != RoadCell.CellType.I_Tile_Tunnel_Exit ) {
				// comment this line if you want other jump origin
					transform.Translate(Vector3.up * GlobalSettings.GetInstance().flightHeight);
				}
				if (_playerJump > 0) {
					_playerJump -= Time.deltaTime / GlobalSettings.GetInstance().playerJumpTime;
					_playerJump = Mathf.Clamp01(this._playerJump);
				}
			} else if (_playerJump > 0) {
				_playerJump -= Time.deltaTime / GlobalSettings.GetInstance().playerJumpTime;
				_playerJump = Mathf.Clamp01(this._playerJump);
				// Height source by priority: this character's curve, then the global default
				// curve, then a built-in parabola.
				if (hasCustomJumpCurve) {
					verticalTranslation = curveJump.Evaluate(1 - _playerJump) * GlobalSettings.GetInstance().playerJumpHeight;
					transform.Translate(Vector3.up * verticalTranslation);
				}
				else if (GlobalSettings.GetInstance().hasPlayerDefaultJumpCurve) {
					verticalTranslation = GlobalSettings.GetInstance().playerDefaultJumpCurve.Evaluate(1 - _playerJump) * GlobalSettings.GetInstance().playerJumpHeight;
					transform.Translate(Vector3.up * verticalTranslation);
				}
				else {
					// With _playerJump falling from 1 to 0, prog runs from 1 to -1 and 1 - prog²
					// rises 0→1→0; _playerJump at 0.75 gives prog 0.5 and three quarters of the
					// jump height.
					float prog = (_playerJump - 0.5f) * 2;
					if (prog > 0) {
						_playerVelocityY = 1f - (prog * prog);
					}
					else {
						_playerVelocityY = 1f - (Mathf.Abs(prog) * Mathf.Abs(prog));
					}
					verticalTranslation = _playerVelocityY * GlobalSettings.GetInstance().playerJumpHeight;
					transform.Translate(Vector3.up * verticalTranslation);
				}
			} else if (_pendingJump) {
				this._pendingJump = false;
				this.jump();
			}

			// In flight mode, while not jumping or while boosting, a height change of more than
			// 0.01 since last frame is eased with Lerp instead of snapping. The zero check skips
			// frames with no previous position recorded.
			if (GlobalSettings.GetInstance().flightMode) {
				if (_playerJump <= 0 || _isBoosting) {
					if (_positionLastFrame != Vector3.zero) {
						if (Mathf.Abs(_positionLastFrame.y - transform.position.y) > 0.01f) {
							transform.position = new Vector3(transform.position.x, Mathf.Lerp (_positionLastFrame.y, transform.position.y, Time.deltaTime * GlobalSettings.GetInstance()._playerFlightLerp), transform.position.z);
						}
					}
				}		
			}
			
			// Tilt
			if (isControllable()) {
				// Mobile
				_targetTilt = Mathf.Clamp(Input.acceleration.x / maxMobileAccelerationX, -1f, 1f) * xExtent;
				// Eased toward the accelerometer target at a rate scaled by the global and the
				// saved sensitivity, then clamped to ±0.5; the target itself never exceeds ±0.4.
				_tilt = Mathf.Lerp(_tilt, _targetTilt, Time.deltaTime * GlobalSettings.GetInstance().playerTiltSensitivity * PlayerData.settingsSensitivity);
				_tilt = Mathf.Clamp(_tilt, -0.5f, 0.5f);
				transform.Translate(Vector3.right * _tilt);
			}

			// A queued duck starts once the current duck ends.
			if (_playerDuck > 0) {
				_playerDuck -= Time.deltaTime / GlobalSettings.GetInstance().playerDuckTime;
				this._playerDuck = Mathf.Clamp01(this._playerDuck);
			} else if (this._pendingDuck) {
				this._pendingDuck = false;
				this.duck();
			}

			// Reports the jump state only while _playerJump is above 0.25, i.e. during the first
			// three quarters of the jump.
			CameraController.Instance.UpdateRunCam(_isBoosting, (_playerJump > 0.25f), (_playerDuck > 0));

			// While stumbling, the main camera gets a random yaw wobble that shrinks as the
			// stumble fades.
			if (_playerStumble > 0) {
				_playerStumble -= Time.deltaTime / GlobalSettings.GetInstance().playerStumbleTime;
				_playerStumble = Mathf.Clamp01(_playerStumble);
				Camera.main.transform.Rotate(Vector3.up, UnityEngine.Random.Range(
					_playerStumble * -GlobalSettings.GetInstance().playerCameraWobbleFactor, 
					_playerStumble * GlobalSettings.GetInstance().playerCameraWobbleFactor));
			}
			// Returns to running once no jump, duck or stumble timer is left; the run clip is
			// skipped while boosting so the boost animation keeps playing.
			if (((_playerJump <= 0) && (_playerDuck <= 0)) && ((_playerStumble <= 0) 
				&& ((currentAction != playerAction.running) && ((currentAction != playerAction.dead) 
					&& (currentAction != playerAction.dying))))) {
						currentAction = playerAction.running;
						if (!_isBoosting) {
							playAnimation(clipsRun[0].name);	
						}
			}
			// With auto mode or any protective powerup, the turn is chosen for the player from
			// half the cell on: the cell's own exit for non-T cells, and for T cells a random one
			// of the two T exits when the current choice isn't valid.
			if (auto || _isBoosting || _isInvincible || _isInvisible) {
				if (_cellProgress >= 0.5f) {
					if (RoadController.GetInstance().getCurrentCell().type != RoadCell.CellType.T_Tile) {
						pendingDirection = RoadController.GetInstance().getCurrentCell()._getCellProgressDirection(0.75f);
					}
					else {
						if (!RoadController.GetInstance().getCurrentCell().isValidTurnDirection(pendingDirection)) {
							RoadCell.cellDirection emptyDir = RoadCell.cellDirection.invalid;
							RoadCell.cellDirection emptyDir1 = RoadCell.cellDirection.invalid;
							RoadCell.getAvailableDirectionT(RoadController.GetInstance().getCurrentCell().direction, ref emptyDir, ref emptyDir1);
							pendingDirection = RoadController.GetInstance().getCurrentCell()._getCellProgressDirection(
								0.75f, (UnityEngine.Random.value < 0.5f) ? emptyDir : emptyDir1);
						}
					}
				}
			}

			// camPt follows the player but drops the jump lift, so it stays at running height
			// during a jump.
			camPt.position = transform.position;
			camPt.rotation = transform.rotation;
			if (verticalTranslation != 0) {
				camPt.Translate(Vector3.down * verticalTranslation);
			}
		}
		
		// Updated even while dying or dead, so the flight-mode easing starts from the latest pose.
		Debug.DrawLine(_positionLastFrame, transform.position, Color.red, 1.0f);
		_positionLastFrame = transform.position;
	}

	/// <summary>
	/// Swaps every dynamic material to its invisible version for type 1 and to its normal version
	/// for 0 or 2; any other value changes nothing.
	/// </summary>
	private void setMat (int type)
	{
		
		if (type == 0) {
			for (int i = 0; i < dynamicMats.Length; i++) {
				dynamicMats[i].renderer.material = dynamicMats[i].matNormal;
			}
		} else if (type == 1) {
			for (int i = 0; i < dynamicMats.Length; i++) {
				dynamicMats[i].renderer.material = dynamicMats[i].matInvisible;
			}
			
		} else if (type == 2) {
			for (int i = 0; i < dynamicMats.Length; i++) {
				dynamicMats[i].renderer.material = dynamicMats[i].matNormal;
			}
		}
	}

	/// <summary>
	/// On expiry the invisibility particle is removed and normal materials come back.
	/// </summary>
	private void updateInvisibility ()
	{
		if (_isInvisible) {
			_invisTimer -= Time.deltaTime;
			if (_invisTimer <= 0) {
				_invisTimer = 0;
				_isInvisible = false;
				removePowerupEffect(PowerupsController.PowerupType.Invisible);
				setMat(0);
			}
		}
	}

	/// <summary>
	/// Fraction of the invisibility duration still left, e.g. 3 of 10 s gives 0.3; 0 when inactive.
	/// </summary>
	public float getInvPortionLeft ()
	{
		if (!_isInvisible) {
			return 0;
		}
		return _invisTimer / _invisTimeStart;
	}

	/// <summary>
	/// On expiry the wings are hidden and materials reset; the invisibility particle is removed
	/// only when invisibility itself is no longer active.
	/// </summary>
	private void updateInvincibility ()
	{
		if (_isInvincible) {
			_invincibleTimer -= Time.deltaTime;
			if (_invincibleTimer <= 0) {
				_invincibleTimer = 0;
				_isInvincible = false;
				if (!_isInvisible) {
					removePowerupEffect(PowerupsController.PowerupType.Invisible);
				}
				angelWings.SetActive(false);
				setMat(0);
			}
		}
	}

	/// <summary>
	/// When the boost runs out the player gets boostInvincibleTime of invincibility, so obstacle
	/// hits are absorbed for a moment; the run clip comes back and the bird and boost particle are
	/// destroyed.
	/// </summary>
	private void updateBoost ()
	{
		if (_isBoosting) {
			_boostTimer -= Time.deltaTime;
			if (_boostTimer <= 0) {
				_boostTimer = 0;
				_isBoosting = false;
				makeInvincible(GlobalSettings.GetInstance().boostInvincibleTime);
				playAnimation(clipsRun[0].name);
				setMat(0);
				if(_bird)
					UnityEngine.Object.Destroy(_bird);
				removePowerupEffect(PowerupsController.PowerupType.Boost);
			}
		}
	}

	public float getBstPortionLeft ()
	{
		if (!_isBoosting) {
			return 0;
		}
		return _boostTimer / _boostTimeStart;
	}


	private void updateMagnet ()
	{
		if (_magnetActive) {
			_magnetTimer -= Time.deltaTime;
			if (_magnetTimer <= 0) {
				_magnetTimer = 0;
				this._magnetActive = false;
				this.removePowerupEffect(PowerupsController.PowerupType.Magnet);
			}
		}
	}

	public float getMgtPortionLeft ()
	{
		if (!_magnetActive) {
			return 0;
		}
		return _magnetTimer / _magnetTimeStart;
	}

	/// <summary>
	/// Shows the wing model while a wing is available, and keeps it shown during invincibility.
	/// wingLastActive holds last frame's availability, so materials are reset only when it changes.
	/// </summary>
	private void updateWings ()
	{
		if (_angelic > 0) {
			_angelic -= Time.deltaTime;
		}
		if (wingLastActive && GameInfoController.GetInstance().canUseWin() == false) {
			setMat(0);
		}
		if (wingLastActive == false && GameInfoController.GetInstance().canUseWin()) {
			setMat(2);
		}
		if (GameInfoController.GetInstance().canUseWin() && !angelWings.activeSelf) {
			angelWings.SetActive(true);
		}
		else if (GameInfoController.GetInstance().canUseWin() == false && angelWings.activeSelf && !_isInvincible) {
			angelWings.SetActive(false);
		}
		wingLastActive = GameInfoController.GetInstance().canUseWin();
	}

	/// <summary>
	/// Blocked while boosting in flight mode. Starting a jump cancels any duck; asking while a jump
	/// is running queues one more. The clip is stretched to last playerJumpTime.
	/// </summary>
	private void jump ()
	{
		if (GlobalSettings.GetInstance().flightMode && _isBoosting) {
			return;
		}
		if (_playerJump <= 0) {
			_playerJump = 1;
			_playerVelocityY = 0;
			_playerDuck = 0;
			currentAction = playerAction.jumping;
			if (!_isBoosting) {
				playRandomAnimation(clipsJump, GlobalSettings.GetInstance().playerJumpTime, 1.0f);
			}
			transform.GetComponent<AudioSource>().clip = audioJump;
			GetComponent<AudioSource>().Play();
		} else {
			_pendingJump = true;
		}
	}

	/// <summary>
	/// Starts only on the ground and when not already ducking; otherwise it is queued.
	/// </summary>
	private void duck ()
	{
		if (GlobalSettings.GetInstance().flightMode && _isBoosting) {
			return;
		}
		if ((_playerJump <= 0) && (_playerDuck <= 0)) {
			_playerDuck = 1;
			currentAction = playerAction.sliding;
			if (!_isBoosting) {
				playRandomAnimation(clipsDuck, GlobalSettings.GetInstance().playerDuckTime, 1.0f);
			}
			
			createEffect(effect_slide);
			GetComponent<AudioSource>().clip = audioSlide;
			GetComponent<AudioSource>().Play();
		} else {
			_pendingDuck = true;
		}
	}

	/// <summary>
	/// Ignored under any protective powerup and while a stumble is running; unlike jump and duck it
	/// is never queued.
	/// </summary>
	private void stumble ()
	{
		if (_isBoosting || _isInvisible || _isInvincible) {
			return;
		}
		if (_playerStumble <= 0) {
			_playerStumble = 1;
			currentAction = playerAction.stumble;
			playRandomAnimation(clipsStumble, -1, 1.0f);	
			GetComponent<AudioSource>().clip = audioStumble;
			GetComponent<AudioSource>().Play();
			raiseEvent(playerEventType.playerStumbled, this);
		}
	}

	/// <summary>
	/// Powerup particles go first. Dying lasts 2 s, or wingActiveTimeout when a wing is available
	/// so Update can spend it. The pose is taken from the cell at 0.49 progress with no turn.
	/// </summary>
	private void die ()
	{
		removeAllPowerupEffects();
		this.currentAction = PlayerController.playerAction.dying;
		this._deathTimeOut = 2000f / 1000f;
		if (GameInfoController.GetInstance().canUseWin()) {
			this._deathTimeOut = GlobalSettings.GetInstance().wingActiveTimeout;
		}
		this.transform.rotation = RoadController.GetInstance().getCurrentCell()._getCellProgressRotation(0.49f, RoadCell.cellDirection.invalid);
		switch (this.deathReason) {
			case PlayerController.playerCollisionResult.caughtByMonster:
			case PlayerController.playerCollisionResult.noStamina: {
				this.playAnimation(this.clipDieMonster.name);
				this.GetComponent<AudioSource>().clip = this.audioCaughtByBear;
				this.GetComponent<AudioSource>().Play();
				break;
			}
			case PlayerController.playerCollisionResult.noDuck: {
				this.playAnimation(this.clipDieDuck.name);
				this.createEffect(this.effect_crash);
				// An obstacle's collider can name its own splat sound; otherwise the default splat
				// sound plays.
				if (RoadController.GetInstance().getCurrentCell().cellCollider.splatSound != string.Empty) {
					this.GetComponent<AudioSource>().clip = AudioContainer.getAudioClip(RoadController.GetInstance().getCurrentCell().cellCollider.splatSound);
				}
				else {
					this.GetComponent<AudioSource>().clip = this.audioSplat;
				}
				this.GetComponent<AudioSource>().Play();
				break;
			}
			case PlayerController.playerCollisionResult.noJumpGap: {
				this.playAnimation(this.clipDieGap.name);
				this.createEffect(this.effect_splash);
				this.GetComponent<AudioSource>().clip = this.audioFall;
				this.GetComponent<AudioSource>().Play();
				break;
			}
			case PlayerController.playerCollisionResult.noJumpGapAlmost: {
				this.playAnimation(this.clipDieJump.name);
				this.createEffect(this.effect_crash);
				// The body is placed 0.25 forward and 0.25 down from the cell pose.
				this.transform.Translate(Vector3.forward * 0.25f);
				this.transform.Translate(Vector3.down * 0.25f);
				if (RoadController.GetInstance().getCurrentCell().cellCollider.splatSound != string.Empty) {
					this.GetComponent<AudioSource>().clip = AudioContainer.getAudioClip(RoadController.GetInstance().getCurrentCell().cellCollider.splatSound);
				}
				else {
					this.GetComponent<AudioSource>().clip = this.audioSplat;
				}
				this.GetComponent<AudioSource>().Play();
				break;
			}
			case PlayerController.playerCollisionResult.noJumpObstacle: {
				this.playAnimation(this.clipDieJump.name);
				this.createEffect(this.effect_crash);
				if (RoadController.GetInstance().getCurrentCell().cellCollider.splatSound != string.Empty) {
					this.GetComponent<AudioSource>().clip = AudioContainer.getAudioClip(RoadController.GetInstance().getCurrentCell().cellCollider.splatSound);
				}
				else {
					this.GetComponent<AudioSource>().clip = this.audioSplat;
				}
				this.GetComponent<AudioSource>().Play();
				break;
			}
			// A bomb death plays only its animation, with no effect or sound here.
			case PlayerController.playerCollisionResult.hitBomb: {
				this.playAnimation(this.clipDieBomb.name);
				break;
			}
			case PlayerController.playerCollisionResult.noLean: {
				this.playAnimation(this.clipDieGap.name);
				this.createEffect(this.effect_splash);
				this.GetComponent<AudioSource>().clip = this.audioFall;
				this.GetComponent<AudioSource>().Play();
				break;
			}
			case PlayerController.playerCollisionResult.noTurn: {
				this.playAnimation(this.clipDieWall.name);
				this.createEffect(this.effect_crash);
				this.GetComponent<AudioSource>().clip = this.audioTurn;
				this.GetComponent<AudioSource>().Play();
				break;
			}
		}
		if (OnDie != null)
			OnDie();
	}

	/// <summary>
	/// Picks uniformly; the list must not be empty.
	/// </summary>
	private string getRandomAnimation (List<AnimationClip> anims)
	{
		return (anims[(UnityEngine.Random.Range(0, anims.Count))]).name;
	}

	private void setAnimationSpeed (List<AnimationClip> anims, float speed)
	{
		foreach (AnimationClip anim in clipsRun) {
			GetComponent<Animation>()[anim.name].speed = speed;
		}
	}

	/// <summary>
	/// Run clips loop at the global runSpeed; jump (1.25), duck (0.75) and stumble (1) clips play
	/// once at fixed speeds.
	/// </summary>
	private void configureAnimations ()
	{
		foreach (AnimationClip anim in clipsRun) {
			GetComponent<Animation>()[anim.name].speed = GlobalSettings.GetInstance().runSpeed;
			GetComponent<Animation>()[anim.name].wrapMode = WrapMode.Loop;
		}
		foreach (AnimationClip anim in clipsJump) {
			GetComponent<Animation>()[anim.name].wrapMode = WrapMode.Once;
			GetComponent<Animation>()[anim.name].speed = 1.25f;
		}
		foreach (AnimationClip anim in clipsDuck) {
			GetComponent<Animation>()[anim.name].wrapMode = WrapMode.Once;
			GetComponent<Animation>()[anim.name].speed = 0.75f;
		}
		foreach (AnimationClip anim in clipsStumble) {
			GetComponent<Animation>()[anim.name].wrapMode = WrapMode.Once;
			GetComponent<Animation>()[anim.name].speed = 1f;
		}
	}

	/// <summary>
	/// The current clip is returned to the pool before drawing, so it may be picked again; the pool
	/// must not be empty when drawing.
	/// </summary>
	public void playRandomIdleAnimation ()
	{
		if (_clipsCurrentIdle != null) {
			_clipsRemainingIdle.Add(_clipsCurrentIdle);
		}
		_clipsCurrentIdle = GetComponent<Animation>().GetClip(getRandomAnimation(_clipsRemainingIdle));
		_clipsRemainingIdle.Remove(_clipsCurrentIdle);
		playAnimation(_clipsCurrentIdle.name, 1.0f);
	}

	public void playDefaultIdleAnimation ()
	{
		playAnimation(clipsIdle[0].name, 1.0f);
	}

	/// <summary>
	/// True when no alternate idle clip carries any weight, i.e. only the default idle or nothing
	/// is playing.
	/// </summary>
	public bool isNotPlayingAlternateIdleAnimations ()
	{
		for (int i = 1; i < clipsIdle.Count; i++) {
			if (GetComponent<Animation>()[clipsIdle[i].name].weight > 0) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// With time &gt; 0 the speed stretches the clip to last that long: a 1.5 s clip with time 0.6
	/// gets 2.5, then is divided by extraSlowf. playAnimation applies this speed only to the boots
	/// animations.
	/// </summary>
	public void playRandomAnimation (List<AnimationClip> anims, float time = -1, float extraSlowf = 1)
	{
		AnimationClip anim = GetComponent<Animation>().GetClip(getRandomAnimation(anims));
		float speed = 1;
		if (time > 0) {
			speed = anim.length / time;
		}
		playAnimation(anim.name, speed/extraSlowf);
	}

	/// <summary>
	/// An alternate run clip is used when the roll is under alternativeRunAnimationWeight,
	/// alternates exist, and alternativeRunAnimationTime has passed since the last one; otherwise
	/// the default run clip plays.
	/// </summary>
	public void playRandomRunAnimation ()
	{
		int indexRunClipRandom = 0;
		float rValue = UnityEngine.Random.Range(0f, 1f);
		if (rValue < alternativeRunAnimationWeight && clipsRun.Count > 1 && (Time.time - lastAlternativeRunAnimationTime) > alternativeRunAnimationTime) {
			indexRunClipRandom = UnityEngine.Random.Range(1, clipsRun.Count);
			playAnimation(clipsRun[indexRunClipRandom].name);
			lastAlternativeRunAnimationTime = Time.time;
		} else {
			playAnimation(clipsRun[0].name);
		}
	}

	/// <summary>
	/// 0.1 s crossfade on the character and the mirrored boots; a speed of -1 leaves the boots'
	/// clip speed unchanged.
	/// </summary>
	public void playAnimation (string clip, float speed=-1)
	{
		GetComponent<Animation>().CrossFade(clip, 0.1f);
		for (int i = 1; i < bootsAnimation.Count; i++) {
			if (speed != -1) {
				bootsAnimation[i][clip].speed = speed;
			}
			bootsAnimation[i].CrossFade(clip, 0.1f);
		}
		if (OnStartAnimation != null)
			OnStartAnimation(clip);
	}

	public void playRandomAnimationQueued (List<AnimationClip> anims)
	{
		playAnimationQueued(getRandomAnimation(anims));
	}

	/// <summary>
	/// Queued crossfade on the character and boots; OnStartAnimation is not raised.
	/// </summary>
	public void playAnimationQueued (string clip)
	{
		GetComponent<Animation>().CrossFadeQueued(clip);
		for (int i = 1; i < bootsAnimation.Count; i++) {
			bootsAnimation[i].CrossFadeQueued(clip);
		}
	}

	/// <summary>
	/// Any previous particle of this type is destroyed before a new one spawns, keeping one per
	/// type. The pick sound and effect play every time; Stamina gets a one-off effect that is not
	/// stored in _effects.
	/// </summary>
	public void pickPowerup (PowerupsController.PowerupType powerupType)
	{
		if (_effects.ContainsKey(powerupType)) {
			removePowerupEffect(powerupType);
		}
		GetComponent<AudioSource>().PlayOneShot(audioPickPowerup);
		(Instantiate(effect_pickPowerup, transform.position, transform.rotation) as GameObject).transform.parent = this.transform;
		switch (powerupType) {
			case PowerupsController.PowerupType.Boost: {
				_effects[powerupType] = Instantiate(effect_boost, transform.position, transform.rotation) as EffectParticle;
				break;
			}
			case PowerupsController.PowerupType.Magnet: {
				_effects[powerupType] = Instantiate(effect_magnet, transform.position, transform.rotation) as EffectParticle;
				break;
			}
			case PowerupsController.PowerupType.Invisible: {
				_effects[powerupType] = Instantiate(effect_invisible, transform.position, transform.rotation) as EffectParticle;
				break;
			}
			case PowerupsController.PowerupType.Stamina: {
				(Instantiate(effect_pickStamina, transform.position, transform.rotation) as GameObject).transform.parent = this.transform;
				break;
			}
		}

		if (_effects.ContainsKey(powerupType)) {
			_effects[powerupType].transform.parent = transform;
		}
	}

	/// <summary>
	/// The entry is removed even when its object is already gone.
	/// </summary>
	private void removePowerupEffect (PowerupsController.PowerupType powerupType)
	{
		if (_effects.ContainsKey(powerupType)) {
			if (_effects[powerupType] != null) {
				Destroy(_effects[powerupType].gameObject);
			}
			_effects.Remove(powerupType);
		}
	}

	/// <summary>
	/// Only the three timed powerups carry stored particles.
	/// </summary>
	private void removeAllPowerupEffects ()
	{
		removePowerupEffect(PowerupsController.PowerupType.Invisible);
		removePowerupEffect(PowerupsController.PowerupType.Magnet);
		removePowerupEffect(PowerupsController.PowerupType.Boost);
	}

	public GameObject shadowProjector;
	public GameObject shadowPlane;
	public GameObject charPivotPoint;
	public Transform camPt;
	/// <summary>
	/// Factor applied to the shadow plane's size while the projector is above 2.8.
	/// </summary>
	public float _magicNumForProjection = 6.5f;
	public Vector3 orgShadowSize = new Vector3(1f, 1f, 1f);
	/// <summary>
	/// Real time of the last cell advance, set in updateProgress.
	/// </summary>
	private float d_lastAdvance;
	private Vector3 _positionLastFrame = Vector3.zero;
	private bool wingLastActive;



	/// <summary>
	/// Above a height of 2.8 the shadow plane shrinks linearly to zero at 5.6, times
	/// _magicNumForProjection: y 4.2 gives (1 - 0.5) × 6.5 = 3.25 times the original x and z. At or
	/// below 2.8 it keeps its original size. It sits at y 0.85 under the pivot, which falls back to
	/// the plane itself when none is set.
	/// </summary>
	private void updateShadow ()
	{
		float playerY = shadowProjector.transform.position.y;
		GameObject pivot = (charPivotPoint == null) ? shadowPlane : charPivotPoint;        	
		
		if (playerY > 2.8f) {
			float scale = Mathf.Clamp(1f - (playerY - 2.8f) / 2.8f, 0f, 1f) * _magicNumForProjection;
			shadowPlane.transform.localScale = new Vector3(orgShadowSize.x * scale, 1f, orgShadowSize.z * scale);
        	shadowPlane.transform.position = new Vector3(pivot.transform.position.x, 0.85f, pivot.transform.position.z);		
		} else {
			shadowPlane.transform.localScale = orgShadowSize;
        	shadowPlane.transform.position = new Vector3(pivot.transform.position.x, 0.85f, pivot.transform.position.z);		
		}

	}
}
