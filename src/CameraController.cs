/*
 * Drives a follow camera through title, character store, opening, running and tunnel modes,
 * reacting to game, road, player and menu events that the listeners added in Awake turn into mode
 * switches. Each LateUpdate, _Update eases the follow offsets and look-ahead toward the active
 * mode's targets. updateCamera then poses a hidden anchor object at the target with those offsets
 * and either eases the camera toward it or, in game and tunnel modes, places the camera on it with
 * only roll smoothed. Mode changes go through SwitchCamMode, which snaps on chosen transitions and
 * seeds the smoothed offsets when the opening shot ends. Field-of-view dolly effects, skybox
 * textures and per-theme camera particles are handled alongside.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Serialization;

public class CameraController : MonoBehaviour
{
	#region Variables

	/// <summary>
	/// Set to whichever instance ran Awake most recently; UpdateRunCam writes the run targets
	/// through it.
	/// </summary>
	public static CameraController Instance { get; private set; }

	public enum cameraMode
	{
		title,
		game,
		tunnel,
		characterStore,
		characterStore_upgrade,
		opening
	}


	public GameObject startTile;
	/// <summary>
	/// Particles attached to the camera for the current theme, replaced on each theme change and
	/// destroyed on return to the title.
	/// </summary>
	public GameObject particleOnCam;

	public Transform defaultTargetTransform;
	public Transform targetTransform;
	private float damp_RUN_f;
	/// <summary>
	/// Copied from damp_RUN_AXISYZ each time a run is prepared.
	/// </summary>
	public float damp_RUN_AXISYZ_current;


	//SNAP
	public bool snap_START_CHAR_STORE;
	public bool snap_CHAR_STORE_START;
	public bool snap_START_RUN;
	public bool snap_CHAR_STORE_CHAR_STORE;
	/// <summary>
	/// Damp for the Y axis and pitch, picked per mode in updateCamera and kept between calls.
	/// </summary>
	private float _damp;



	//TO FOLLOW DISTANCES
	public float defaultFOV = 60f;

	//RUN
	public float followDistanceZ_RUN;
	public float followDistanceX_RUN;
	public float followDistanceY_RUN;


	public float followDistanceY_RUN_NORMAL;
	public float followDistanceZ_RUN_NORMAL;

	public float followDistanceY_RUN_JUMP;
	public float followDistanceZ_RUN_JUMP;

	public float followDistanceY_RUN_DUCK;
	public float followDistanceZ_RUN_DUCK;

	public float followDistanceY_RUN_BOOST;
	public float followDistanceZ_RUN_BOOST;


	public float damp_RUN_AXISYZ = 5f;
	public float damp_RUN_AXISYZ_TURN = 7f;
	public float damp_RUN_Time = .5f;
	public float dist_inc_damp = 1f;

	//START
	public float followDistanceZ_START;
	public float followDistanceX_START;
	public float followDistanceY_START;

	//TUNNEL
	public float followDistanceZ_TUNNEL;
	public float followDistanceX_TUNNEL;
	public float followDistanceY_TUNNEL;

	//CHAR_STORE
	public float followDistanceX_CHAR_STORE;
	public float followDistanceY_CHAR_STORE;
	public float followDistanceZ_CHAR_STORE;

	public float followDistanceX_CHAR_STORE_UPGRADE;
	public float followDistanceY_CHAR_STORE_UPGRADE;
	public float followDistanceZ_CHAR_STORE_UPGRADE;

	public float lookAhead;





	//DAMP
	public float damp_RUN = 10f;
	public float damp_RUN_TILT = 5f;
	public float damp_START = 7f;
	public float damp_TUNNEL = 10f;
	public float damp_CHAR_STORE = 8f;
	public float damp_CHAR_STORE_UPGRADE = 10f;



	//_camFollowDistances
	public float _followDistanceZ;
	public float _followDistanceX;
	public float _followDistanceY;
	/// <summary>
	/// Rate for blending the previous forward toward the target's forward; with a 0.02 s fixed
	/// step, 90 gives a Lerp factor of 1.8, which Lerp clamps to 1, so the direction follows at
	/// once.
	/// </summary>
	public float _anchorRot = 90f;


	public float _lookAhead;
	public float _tiltToAngleY;
	public float _tiltToAngleZDelta;
	public float _turnToAngleZ;

	/// <summary>
	/// Player tilt and smoothed forward from the previous updateCamera call, used to compute roll
	/// from how they change; a zero _lastForward means none is stored yet.
	/// </summary>
	private float _lastTilt;
	private Vector3 _lastForward;

	/// <summary>
	/// Hidden helper object created in Start; updateCamera poses it at the desired camera pose,
	/// then the camera copies it or eases toward it.
	/// </summary>
	private GameObject _anchor;

	//skybox
	private Skybox _skybox;
	/// <summary>
	/// Shader texture property names for skybox faces; resetSkybox and onSwitchThemesBegin set only
	/// the first four.
	/// </summary>
	public string[] shaderFaceParams = new[] { "_FrontTex", "_BackTex", "_RightTex", "_LeftTex", "_UpTex", "_DownTex" };

	private cameraMode _cameraMode;
	/// <summary>
	/// Setting goes through SwitchCamMode so snapping and placement run; the getter returns the
	/// stored mode directly.
	/// </summary>
	public cameraMode camMode
	{
		get 
		{
			return _cameraMode;
		}
		set
		{
			SwitchCamMode (value);
		}
	}

	#endregion

	/// <summary>
	/// Puts the field of view back to defaultFOV on any state except playing, and shows startTile
	/// only on the title state.
	/// </summary>
	void HandleGameControllerOnGameStateChanged (GameController.gameState arg1, GameController.gameState arg2)
	{
		if (arg2 != GameController.gameState.playing)
			GetComponent<Camera> ().fieldOfView = defaultFOV;

		startTile.SetActive(arg2 == GameController.gameState.title);
	}

	#region Dolly
	public bool dollyMode;
	private bool enabledDolly;
	public AnimationCurve dollyCurve;
	public float dollyTime;
	private float dollyTimer;
	public float dollyFOV;

	public AnimationCurve startDollyCurve;
	public float startDollyTime;
	public float startDollyFOV;

	/// <summary>
	/// Starts the boost dolly only when dollyMode is on and no dolly is running, so boosts during a
	/// dolly do not restart it.
	/// </summary>
	void HandleOnBoost ()
	{
		if(dollyMode && !enabledDolly)
		{
			enabledDolly = true;
			dollyTimer = 0f;
		}
	}
	#endregion

	#region MonoCallbacks

	public float maxDistFromChar = 1f;

	/// <summary>
	/// _anchor must exist before reset runs, because reset calls updateCamera, which moves the
	/// anchor.
	/// </summary>
	void Start()
	{
		_skybox = this.GetComponent<Skybox>();
		_anchor = new GameObject();
		reset ();
		targetTransform = defaultTargetTransform;
	}

	/// <summary>
	/// Returns the follow offsets to the start values and clears look-ahead, then updates without
	/// snapping.
	/// </summary>
	public void reset()
	{
		_followDistanceX = followDistanceX_START;
		_followDistanceY = followDistanceY_START;
		_followDistanceZ = followDistanceZ_START;
		_lookAhead = 0;
		updateCamera (false);
	}

	/// <summary>
	/// Listeners are added here and removed in OnDestroy, so each instance stays subscribed for its
	/// whole lifetime.
	/// </summary>
	void Awake(){
		Instance = this;
		addListeners();
	}

	void OnDestroy()
	{
		removeListeners();
	}

	/// <summary>
	/// Per-second rates for the game and tunnel offset smoothing; scaled by Time.deltaTime, 12 at
	/// 60 frames per second gives a factor of 0.2.
	/// </summary>
	public float game_followYLerp = 12f;
	public float game_followXLerp = 12f;
	public float game_followZLerp = 12f;
	public float game_rotZLerp = 12f;

	/// <summary>
	/// Runs at the start of each LateUpdate; eases offsets toward the current mode's targets,
	/// advances the dolly and ends the opening shot.
	/// </summary>
	void _Update()
	{
		if (targetTransform != null) {
			if (_cameraMode == cameraMode.game) {
				// Each call closes a fixed share of the gap: with a 0.02 step and damp_RUN 10 the
				// factor is 0.2, so an offset of 0 heading for 5 becomes 1, then 1.8.
				_followDistanceX = Mathf.Lerp (_followDistanceX, followDistanceX_RUN, Time.fixedDeltaTime * damp_RUN);
				_followDistanceY = Mathf.Lerp (_followDistanceY, followDistanceY_RUN, Time.fixedDeltaTime * damp_RUN);
				_followDistanceZ = Mathf.Lerp (_followDistanceZ, followDistanceZ_RUN, Time.fixedDeltaTime * damp_RUN);
				_lookAhead = Mathf.Lerp (_lookAhead, lookAhead, Time.fixedDeltaTime * damp_RUN);
			}
			if (_cameraMode == cameraMode.tunnel) {
				// Tunnel offsets settle faster: 0.02 times 25 closes half the remaining gap per
				// call.
				float tunnelDamp = 25f;
				_followDistanceX = Mathf.Lerp (_followDistanceX, followDistanceX_TUNNEL, Time.fixedDeltaTime * tunnelDamp);
				_followDistanceY = Mathf.Lerp (_followDistanceY, followDistanceY_TUNNEL, Time.fixedDeltaTime * tunnelDamp);
				_followDistanceZ = Mathf.Lerp (_followDistanceZ, followDistanceZ_TUNNEL, Time.fixedDeltaTime * tunnelDamp);
				_lookAhead = Mathf.Lerp (_lookAhead, lookAhead, Time.fixedDeltaTime * tunnelDamp);
			}

			// Store modes ease look-ahead to zero so the camera aims at the character itself.
			if (_cameraMode == cameraMode.characterStore) {
				_followDistanceX = Mathf.Lerp (_followDistanceX, followDistanceX_CHAR_STORE, Time.fixedDeltaTime * 10f);
				_followDistanceY = Mathf.Lerp (_followDistanceY, followDistanceY_CHAR_STORE, Time.fixedDeltaTime * 10f);
				_followDistanceZ = Mathf.Lerp (_followDistanceZ, followDistanceZ_CHAR_STORE, Time.fixedDeltaTime * 10f);
				_lookAhead = Mathf.Lerp (_lookAhead, 0f, Time.fixedDeltaTime * 10f);
			}
			if (_cameraMode == cameraMode.characterStore_upgrade) {
				_followDistanceX = Mathf.Lerp (_followDistanceX, followDistanceX_CHAR_STORE_UPGRADE, Time.fixedDeltaTime * 10f);
				_followDistanceY = Mathf.Lerp (_followDistanceY, followDistanceY_CHAR_STORE_UPGRADE, Time.fixedDeltaTime * 10f);
				_followDistanceZ = Mathf.Lerp (_followDistanceZ, followDistanceZ_CHAR_STORE_UPGRADE, Time.fixedDeltaTime * 10f);
				_lookAhead = Mathf.Lerp (_lookAhead, 0f, Time.fixedDeltaTime * 10f);
			}

			updateCamera (false);
		}

		if(enabledDolly)
		{
			dollyTimer += Time.fixedDeltaTime;
			// pendingStartDolly selects the start dolly's duration, curve and FOV over the boost
			// dolly's for as long as the effect runs.
			dollyTimer = Mathf.Clamp(dollyTimer, 0f, pendingStartDolly ? startDollyTime : dollyTime);

			// Blends from defaultFOV toward the running dolly's FOV by its curve at the elapsed
			// fraction; with 60 and 75 and a curve value of 0.5 the result is 67.5.
			GetComponent<Camera>().fieldOfView = defaultFOV + ((pendingStartDolly ? startDollyFOV : dollyFOV) - defaultFOV) * (pendingStartDolly ? startDollyCurve : dollyCurve).Evaluate(dollyTimer / (pendingStartDolly ? startDollyTime : dollyTime));

			// The timer is clamped to the running dolly's duration, so the exact equality test
			// succeeds once it saturates. The start dolly ends on startDollyTime instead.
			if(pendingStartDolly ? dollyTimer >= startDollyTime : dollyTimer == dollyTime)
			{
				// Finishing clears the timer, the FOV and the pending flag, so later boosts use
				// the boost dolly values.
				dollyTimer = 0f;
				
				enabledDolly = false;
				GetComponent<Camera>().fieldOfView = defaultFOV;
				
				pendingStartDolly = false;
			}
		}

		// The opening shot hands over to game mode once the total run distance reaches
		// cellDistToFollow.
		if (camMode == cameraMode.opening)
		{
			if (GameInfoController.GetInstance().getTotalDistance() >= cellDistToFollow)
			{
				SwitchCamMode(cameraMode.game);
			}
		}
	}

	public Transform openingCamPt;
	public Transform openingCamPtEnd;
	public float openingCamSlerp;
	public float cellDistToFollow;

	/// <summary>
	/// Smoothed offsets for game and tunnel modes, carried between updateCamera calls and seeded
	/// from the camera's actual position when the opening shot ends.
	/// </summary>
	private float _lastFollowDistY;
	private float _lastFollowDistX;
	private float _lastFollowDistZ;

	void LateUpdate()
	{
		_Update ();

		if (targetTransform != null && camMode == cameraMode.opening) {
			if (GameController.GetCurrentGameState () == GameController.gameState.playing) {
				// While playing in opening mode the camera glides toward openingCamPtEnd at
				// fixedDeltaTime times openingCamSlerp per frame, 0.1 with a rate of 5, and keeps
				// facing the target.
				transform.position = Vector3.Lerp (transform.position, openingCamPtEnd.position, Time.fixedDeltaTime * openingCamSlerp);
				transform.LookAt (targetTransform);
				// Offsets are read back from the actual position, Z with its sign flipped to match
				// the negated Z translate in updateCamera, so easing after the switch to game mode
				// starts from here rather than from the start values.
				_followDistanceX = transform.position.x - targetTransform.position.x;
				_followDistanceY = transform.position.y - targetTransform.position.y;
				_followDistanceZ = targetTransform.position.z - transform.position.z;
				_lookAhead = 0f;
			}
		}
	}

	/// <summary>
	/// With snap false the title and store modes ease toward the anchor; game and tunnel place the
	/// camera on the anchor whatever snap is, smoothing only the offsets and roll.
	/// </summary>
	private void updateCamera(bool snap, bool forceUpdate = false)
	{
		if (targetTransform != null) {
			// In game mode nothing moves unless the state is playing and the player is neither
			// dying nor dead; forceUpdate skips this check.
			if(_cameraMode == cameraMode.game && !forceUpdate){
				if (GameController.GetCurrentGameState() != GameController.gameState.playing)
					return;
				if(GameController.GetInstance().getCurrentPlayer().currentAction == PlayerController.playerAction.dying || GameController.GetInstance().getCurrentPlayer().currentAction == PlayerController.playerAction.dead)
					return;
			}

			// Title and character store modes; nothing moves while paused.
			if (camMode != cameraMode.opening && camMode != cameraMode.game && camMode != cameraMode.tunnel){
				if (GameController.GetCurrentGameState () == GameController.gameState.pause)
					return;

				_anchor.transform.position = targetTransform.position;

				Vector3 lerpRot = _lastForward == Vector3.zero ? targetTransform.forward : _lastForward;
				if(_lastForward != targetTransform.forward)
					lerpRot = Vector3.Lerp(_lastForward, targetTransform.forward, Time.fixedDeltaTime * _anchorRot);
				else
					lerpRot = targetTransform.forward;
				_lastForward = lerpRot;
				_anchor.transform.rotation = Quaternion.LookRotation(lerpRot, targetTransform.up);
				// Translate works in the anchor's own axes, so X is sideways, Y is up and the
				// negated Z puts the anchor behind the target.
				_anchor.transform.Translate(new Vector3(_followDistanceX, _followDistanceY, -_followDistanceZ));

				// Aiming at a point _lookAhead units along the smoothed forward turns the view
				// ahead of the target.
				Vector3 lookAheadPt = targetTransform.position + lerpRot * _lookAhead;
				_anchor.transform.LookAt(lookAheadPt);
				if(!snap){

					// Starts from the _damp value held since the previous call, before a new _damp
					// is picked below.
					float _damp_AXISYZ = _damp;

					if(_cameraMode == cameraMode.game)
					{
						_damp = damp_RUN;
						
						if ((RoadController.GetInstance().getCurrentCell().type == RoadCell.CellType.L_Tile || RoadController.GetInstance().getCurrentCell().type == RoadCell.CellType.T_Tile) && GameController.GetInstance().getCurrentPlayer().cellProgress >= .5f)
						{
							damp_RUN_f = 1;
						}
						else
						{
							damp_RUN_f -= Time.fixedDeltaTime / damp_RUN_Time;
						}
						damp_RUN_f = Mathf.Clamp01(damp_RUN_f);
						_damp_AXISYZ = Mathf.Lerp(damp_RUN_AXISYZ_current, damp_RUN_AXISYZ_TURN, damp_RUN_f);
						
					}
					else if(_cameraMode == cameraMode.characterStore)
						_damp = damp_CHAR_STORE;
					else if(_cameraMode == cameraMode.characterStore_upgrade)
						_damp = damp_CHAR_STORE_UPGRADE;
					else if(_cameraMode == cameraMode.title)
						_damp = damp_START;
					else if(_cameraMode == cameraMode.tunnel)
						_damp = damp_TUNNEL;

					// X and Z ease at the axis damp and Y at the mode damp, each as a share of the
					// gap per call.
					transform.position = new Vector3 ( Mathf.Lerp (transform.position.x, _anchor.transform.position.x, Time.fixedDeltaTime * _damp_AXISYZ),
						Mathf.Lerp (transform.position.y, _anchor.transform.position.y, Time.fixedDeltaTime * _damp),
						Mathf.Lerp (transform.position.z, _anchor.transform.position.z, Time.fixedDeltaTime * _damp_AXISYZ));

					if(_cameraMode == cameraMode.game)
					{
						float t2a_delta = (_lastTilt - GameController.GetInstance().getCurrentPlayer().tilt) * 0.167f * _tiltToAngleZDelta;
						float t2a_turn = 0.167f * AngleSigned(_lastForward, targetTransform.forward, Vector3.up) * _turnToAngleZ;
						
						float t2a = (Mathf.Abs(t2a_delta) > Mathf.Abs(t2a_turn)) ? t2a_delta : t2a_turn;
						
						transform.rotation = Quaternion.Euler(
							Mathf.LerpAngle(transform.rotation.eulerAngles.x, _anchor.transform.rotation.eulerAngles.x, 0.167f * _damp),
							Mathf.LerpAngle(transform.rotation.eulerAngles.y, _anchor.transform.rotation.eulerAngles.y + GameController.GetInstance().getCurrentPlayer().tilt * _tiltToAngleY, 0.167f * _damp_AXISYZ),
							Mathf.LerpAngle(transform.rotation.eulerAngles.z, _anchor.transform.rotation.eulerAngles.z + t2a, 0.167f * damp_RUN_TILT));

						_lastTilt = GameController.GetInstance().getCurrentPlayer().tilt;
					}
					else
					{
						// Pitch eases at the mode damp, yaw and roll at the axis damp; LerpAngle
						// takes the short way round 360 degrees.
						transform.rotation = Quaternion.Euler(
							Mathf.LerpAngle(transform.rotation.eulerAngles.x, _anchor.transform.rotation.eulerAngles.x, Time.fixedDeltaTime * _damp), 
							Mathf.LerpAngle(transform.rotation.eulerAngles.y, _anchor.transform.rotation.eulerAngles.y, Time.fixedDeltaTime * _damp_AXISYZ), 
							Mathf.LerpAngle(transform.rotation.eulerAngles.z, _anchor.transform.rotation.eulerAngles.z, Time.fixedDeltaTime * _damp_AXISYZ));
					}

					if(_cameraMode == cameraMode.game && damp_RUN_f == 0 && !GameController.GetInstance().getCurrentPlayer().isBoosting && Vector3.Distance(_anchor.transform.position, transform.position) > dist_inc_damp)
					{
						damp_RUN_AXISYZ_current += Time.fixedDeltaTime * dist_inc_damp_f;
					}
					
				}else{

					// Snapping copies the anchor pose outright and stores the target's forward, so
					// the next eased call turns from there.
					_lastForward = targetTransform.forward;
					transform.position = _anchor.transform.position;
					transform.rotation = _anchor.transform.rotation;
				}

			}

			if (camMode == cameraMode.game || camMode == cameraMode.tunnel)
			{
				// Stops while paused or when there is no player, since the roll below reads the
				// player's tilt.
				if (GameController.GetCurrentGameState () == GameController.gameState.pause || GameController.GetInstance().getCurrentPlayer() == null)
				{
					return;
				}
				
				_anchor.transform.position = targetTransform.position;
				
				Vector3 lerpRot = _lastForward == Vector3.zero ? targetTransform.forward : _lastForward;
				if(_lastForward != targetTransform.forward)
					lerpRot = Vector3.Lerp(_lastForward, targetTransform.forward, Time.fixedDeltaTime * _anchorRot);
				else
					lerpRot = targetTransform.forward;
				
				_anchor.transform.rotation = Quaternion.LookRotation(lerpRot, targetTransform.up);

				float followDistY = _lastFollowDistY;
				// Each offset moves from its last smoothed value toward its _followDistance
				// target; with 12 at 60 frames per second that is 0.2 of the gap per frame.
				followDistY = Mathf.Lerp(_lastFollowDistY, _followDistanceY, game_followYLerp * Time.deltaTime);

				float followDistX = _lastFollowDistX;
				followDistX = Mathf.Lerp(_lastFollowDistX, _followDistanceX, game_followXLerp * Time.deltaTime);

				float followDistZ = _lastFollowDistZ;
				followDistZ = Mathf.Lerp(_lastFollowDistZ, _followDistanceZ, game_followZLerp * Time.deltaTime);

				_anchor.transform.Translate(new Vector3(followDistX, followDistY, -followDistZ));
				
				Vector3 lookAheadPt = targetTransform.position + lerpRot * _lookAhead;
				_anchor.transform.LookAt(lookAheadPt);
				
				// Roll comes from whichever term is larger in size, the change in player tilt or
				// the signed yaw turned this call; with a 0.02 step, a tilt change of 0.5 times 10
				// gives 0.1 and a 5 degree turn times 2 gives 0.2, so the turn wins.
				float t2a_delta = (_lastTilt - GameController.GetInstance().getCurrentPlayer().tilt) * Time.fixedDeltaTime * _tiltToAngleZDelta;
				float t2a_turn = Time.fixedDeltaTime * AngleSigned(_lastForward, lerpRot, Vector3.up) * _turnToAngleZ;
				
				float t2a = (Mathf.Abs(t2a_delta) > Mathf.Abs(t2a_turn)) ? t2a_delta : t2a_turn;
				
				float rotZ = _anchor.transform.rotation.eulerAngles.z + t2a;
				_anchor.transform.rotation = Quaternion.Euler(_anchor.transform.rotation.eulerAngles.x, _anchor.transform.rotation.eulerAngles.y, rotZ);
				
				
				// These are stored only after both roll terms are computed; storing them earlier
				// would make both terms zero.
				_lastTilt = GameController.GetInstance().getCurrentPlayer().tilt;
				_lastForward = lerpRot;
				_lastFollowDistY = followDistY;
				_lastFollowDistX = followDistX;
				_lastFollowDistZ = followDistZ;
				
				// Position, pitch and yaw follow the anchor directly; only roll eases, at
				// fixedDeltaTime times game_rotZLerp, 0.24 per call with the defaults and a 0.02
				// step.
				transform.position = _anchor.transform.position;
				transform.rotation = Quaternion.Euler(_anchor.transform.rotation.eulerAngles.x, _anchor.transform.rotation.eulerAngles.y, Mathf.LerpAngle(transform.rotation.eulerAngles.z, rotZ, Time.fixedDeltaTime * game_rotZLerp));
					
			}
		}
	}

	/// <summary>
	/// Switches to tunnel mode when the road reaches a tunnel entrance cell; OnExitedTunnel
	/// switches back.
	/// </summary>
	void ev_onCellAdvanced (RoadCell obj)
	{
		if (obj.type == RoadCell.CellType.I_Tile_Tunnel_Entrance) {
			onTunnelEntered ();
		}
	}

	/// <summary>
	/// Set when a run is prepared so the start dolly plays once the Resume view closes; cleared
	/// when that dolly ends.
	/// </summary>
	bool pendingStartDolly = false;
	void ev_onViewRemoved (UIViewType type)
	{
		if(type == UIViewType.Resume && pendingStartDolly)
		{
			enabledDolly = true;
			dollyTimer = 0;
		}
	}
	#endregion

	#region ListenerMethods

	void ev_onResurrected ()
	{
		// The coroutine defers the camera reset by one frame.
		StartCoroutine(onResurrected());
	}

	void addListeners(){
		GameController.OnPrepareRun += onPrepareRun;
		GameController.OnGameStateChanged += onGameStateChanged;
		RoadController.OnCellAdvanced += ev_onCellAdvanced;
		// Both handlers go on the same event, and a C# multicast delegate runs them in the order
		// added, so the old particles are destroyed before the new theme's are created.
		RoadController.OnEnteredNewTheme += onSwitchThemesBegin;
		RoadController.OnEnteredNewTheme += onThemeChangeCompleted;
		RoadController.OnExitedTunnel += onTunnelExited;
		GameController.OnGameStateChanged += HandleGameControllerOnGameStateChanged;
		PlayerController.OnBoostStarted += HandleOnBoost;
		MenuController.OnViewRemoved += ev_onViewRemoved;
		PlayerController.OnResurrected += ev_onResurrected;
	}

	void removeListeners(){
		GameController.OnPrepareRun -= onPrepareRun;
		GameController.OnGameStateChanged -= onGameStateChanged;
		RoadController.OnCellAdvanced -= ev_onCellAdvanced;
		RoadController.OnEnteredNewTheme -= onSwitchThemesBegin;
		RoadController.OnEnteredNewTheme -= onThemeChangeCompleted;
		RoadController.OnExitedTunnel -= onTunnelExited;
		GameController.OnGameStateChanged -= HandleGameControllerOnGameStateChanged;
		PlayerController.OnBoostStarted -= HandleOnBoost;
		MenuController.OnViewRemoved -= ev_onViewRemoved;
		PlayerController.OnResurrected -= ev_onResurrected;
	}

	/// <summary>
	/// After one frame, jumps the offsets straight to the run values and updates with forceUpdate,
	/// which skips the playing and dying checks in updateCamera.
	/// </summary>
	IEnumerator onResurrected ()
	{
		yield return null;
		_followDistanceX = followDistanceX_RUN;
		_followDistanceY = followDistanceY_RUN;
		_followDistanceZ = followDistanceZ_RUN;
		updateCamera(true, true);
	}
	
	/// <summary>
	/// Order matters: distances reset to start, the target becomes the player's camPt, and
	/// switching to opening places the camera at openingCamPt.
	/// </summary>
	void onPrepareRun()
	{
		damp_RUN_AXISYZ_current = damp_RUN_AXISYZ;
		reset ();

		resetSkybox ();

		targetTransform = GameController.GetInstance ().getCurrentPlayer ().camPt;

		SwitchCamMode (cameraMode.opening);

		

		if(RoadController.GetInstance().getCurrentTheme().particlesOnCam){
			// Particles are parented to the main camera so they move with it; onGameStateChanged
			// and onSwitchThemesBegin destroy them.
			particleOnCam = Instantiate(RoadController.GetInstance().getCurrentTheme().particlesOnCam, Camera.main.transform.position, Camera.main.transform.rotation) as GameObject;
			particleOnCam.transform.parent = Camera.main.transform;
		}


		UpdateSnap();
		updateCamera(true);


		pendingStartDolly = true;
	}

	void onGameStateChanged (GameController.gameState oldState, GameController.gameState newState)
	{
		if(newState == GameController.gameState.title)
		{
			// The start offsets are restored before the mode change, so a snap on leaving a store
			// mode uses them.
			reset();

			targetTransform = defaultTargetTransform;


			SwitchCamMode(cameraMode.title);

			if(particleOnCam){
				Destroy(particleOnCam);
			}

		}

	}

	void onTunnelEntered ()
	{
		SwitchCamMode (cameraMode.tunnel);
	}

	void onTunnelExited (string rt)
	{
		SwitchCamMode (cameraMode.game);
	}

	void resetSkybox(){
		// Skips the textures when there is no Skybox component or the theme has no texture, but
		// always sets the fog color.
		if (_skybox != null && RoadController.GetInstance().getCurrentTheme().t_skybox != null) {
			for(int i = 0; i < 4; i++)
				_skybox.material.SetTexture  (shaderFaceParams[i], RoadController.GetInstance().getCurrentTheme().t_skybox);
		}
		RenderSettings.fogColor = RoadController.GetInstance().getCurrentTheme().fogColor;
	}

	/// <summary>
	/// Swaps the sky textures to theme rt as the theme change begins and drops the old camera
	/// particles.
	/// </summary>
	void onSwitchThemesBegin (string rt)
	{
		if (_skybox != null) {
			for(int i = 0; i < 4; i++)
				if(RoadController.GetInstance().getRoadTheme(rt).t_skybox != null)
					_skybox.material.SetTexture (shaderFaceParams [i], RoadController.GetInstance ().getRoadTheme (rt).t_skybox);
		}

		if(particleOnCam){
			Destroy(particleOnCam);
		}
	}

	void onThemeChangeCompleted (string rt)
	{
		if(RoadController.GetInstance().getRoadTheme(rt).particlesOnCam){
			particleOnCam = Instantiate(RoadController.GetInstance().getRoadTheme(rt).particlesOnCam, Camera.main.transform.position, Camera.main.transform.rotation) as GameObject;
			particleOnCam.transform.parent = Camera.main.transform;
		}
	}

	#endregion

	#region #CustomMethods

	/// <summary>
	/// _cameraMode is set before any snap so UpdateSnap and updateCamera work in the new mode.
	/// </summary>
	private void SwitchCamMode(cameraMode mode){

		cameraMode oldMode = _cameraMode;

		_cameraMode = mode;

		// Only these flagged old and new pairs snap; later updates ease every other change.
		if (oldMode == cameraMode.title && mode == cameraMode.characterStore && snap_START_CHAR_STORE) {
			UpdateSnap ();
			updateCamera (true);
		} else if (oldMode == cameraMode.characterStore && mode == cameraMode.title && snap_CHAR_STORE_START) {
			UpdateSnap ();
			updateCamera (true);
		} else if (oldMode == cameraMode.characterStore_upgrade && mode == cameraMode.title && snap_CHAR_STORE_START) {
			UpdateSnap ();
			updateCamera (true);
		} else if (oldMode == cameraMode.title && mode == cameraMode.game && snap_START_RUN) {
			UpdateSnap ();
			updateCamera (true);
		}else if (oldMode == cameraMode.characterStore && mode == cameraMode.characterStore && snap_CHAR_STORE_CHAR_STORE) {
			UpdateSnap ();
			updateCamera (true);
		}

		// The opening shot always starts from openingCamPt's pose.
		if(mode == cameraMode.opening){
			transform.position = openingCamPt.position;
			transform.rotation = openingCamPt.rotation;
		}

		// On leaving the opening shot, the target's position in camera space seeds the smoothed
		// offsets (X and Y negated, Z kept, matching the anchor translate), along with forward and
		// tilt, so game mode starts near the current pose.
		if (oldMode == cameraMode.opening && GameController.GetInstance ().getCurrentPlayer () != null) {

			Vector3 localPt = this.transform.InverseTransformPoint(targetTransform.position);
			_lastFollowDistY = -localPt.y;
			_lastFollowDistX = -localPt.x;
			_lastFollowDistZ = localPt.z;
			_lastForward = this.transform.forward;
			_lastTilt = GameController.GetInstance ().getCurrentPlayer ().tilt;
		}
	}

	/// <summary>
	/// Sets offsets and look-ahead to the current mode's targets at once; title and opening leave
	/// them unchanged.
	/// </summary>
	private void UpdateSnap(){
		if (_cameraMode == cameraMode.game) {
			_followDistanceX = followDistanceX_RUN;
			_followDistanceY = followDistanceY_RUN;
			_followDistanceZ = followDistanceZ_RUN;
			_lookAhead = lookAhead;
		}
		
		if(_cameraMode == cameraMode.tunnel){
			_followDistanceX = followDistanceX_TUNNEL;
			_followDistanceY = followDistanceY_TUNNEL;
			_followDistanceZ = followDistanceZ_TUNNEL;
			_lookAhead = lookAhead;
		}
		
		if (_cameraMode == cameraMode.characterStore) {
			_followDistanceX = followDistanceX_CHAR_STORE;
			_followDistanceY = followDistanceY_CHAR_STORE;
			_followDistanceZ = followDistanceZ_CHAR_STORE;
			_lookAhead = 0f;
		}
		if (_cameraMode == cameraMode.characterStore_upgrade) {
			_followDistanceX = followDistanceX_CHAR_STORE_UPGRADE;
			_followDistanceY = followDistanceY_CHAR_STORE_UPGRADE;
			_followDistanceZ = followDistanceZ_CHAR_STORE_UPGRADE;
			_lookAhead = 0f;
		}
	}

	/// <summary>
	/// Signed angle in degrees from v1 to v2 about n; forward to right about up gives atan2(1, 0) =
	/// +90, and right to forward gives -90.
	/// </summary>
	public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n) {
		return Mathf.Atan2(
			Vector3.Dot(n, Vector3.Cross(v1, v2)),
			Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
	}


	public float dist_inc_damp_f = 10f;
	#endregion


	/// <summary>
	/// Priority is boost, then slide, then jump, then normal; only the Y and Z run targets change,
	/// and _Update eases toward them.
	/// </summary>
	public void UpdateRunCam(bool isBoosting, bool isJumping, bool isSliding)
	{
		if(isBoosting)
		{
			CameraController.Instance.followDistanceY_RUN = followDistanceY_RUN_BOOST;
			CameraController.Instance.followDistanceZ_RUN = followDistanceZ_RUN_BOOST;
		}
		else if (isSliding)
		{
			CameraController.Instance.followDistanceY_RUN = followDistanceY_RUN_DUCK;
			CameraController.Instance.followDistanceZ_RUN = followDistanceZ_RUN_DUCK;
		}		
		else if (isJumping)
		{
			CameraController.Instance.followDistanceY_RUN = followDistanceY_RUN_JUMP;
			CameraController.Instance.followDistanceZ_RUN = followDistanceZ_RUN_JUMP;
		}
		else
		{
			CameraController.Instance.followDistanceY_RUN = followDistanceY_RUN_NORMAL;
			CameraController.Instance.followDistanceZ_RUN = followDistanceZ_RUN_NORMAL;
		}
	}

	/// <summary>
	/// Editor context menu action that snaps the camera to its anchor in the current mode.
	/// </summary>
	[ContextMenu ("Snap")]
	void snap(){
		updateCamera (true);
	}

	
}
