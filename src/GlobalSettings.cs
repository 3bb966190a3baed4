/*
 * Holds the run's tunable numbers (speeds, timings, distances, chances, sizes) as public fields
 * whose defaults are the initializers here, unless the Unity inspector stores other values on the
 * component. The class itself reads none of them; it only stores them and hands out one shared
 * instance. Awake registers the component as that instance, SetInstance can replace it at any
 * time, and GetInstance returns whatever was set last, which is null until one of them has run.
 */
using UnityEngine;

public class GlobalSettings : MonoBehaviour {
	
	/// <summary>
	/// Shared instance; each Awake or SetInstance call overwrites it, so with several components
	/// the last one set wins.
	/// </summary>
	static GlobalSettings _Instance;
	
	// Player speed
	public float playerSpeedStartTempTime = 3f;
	public float playerSpeedStartTemp = 3f; // Speed player starts at if invisible is active
	public float playerSpeedStart = 1.5f;
	public float playerSpeedMax = 2f;
	public float playerBoostingSpeed = 2.1f;
	public float playerResSpeed = 1.0275f;
	
	// Player speed / res settings
	public float playerSpeedIncrement = 0.0025f;
	public float playerSpeedLerp = 2.5f;
	
	public bool playerSpeedUseLerp;
	public bool playerResUseRecoverTime = true;
	public float playerResSpeedRecoverTime = 2.5f;
	public float playerResSpeedReduction = 0.45f;
	// When res is activated update every frame, playerResAccelStart = playerResAccelStart - playerResAccelDecrease * Time.NowInGame()
	public float playerResAccelStart = 0.0233f; // acceleration start ticking
	public float playerResAccelDecrease = 0.003f;//initial ticking -0.05 for the first second		
	
	public float playerTiltSensitivity = 0.1f;
	public float playerSpeedJump = 2.25f;
	public float playerSpeedDuck = 1f;
	public float playerSpeedStumble = 2f;
	public float playerStumbleSlowFactor = 2f;
	public float playerTurnRot = 270f; // in degree
	
	// Coin magnet
	public float coinCollectDistance = 0.1024f;
	public float coinMagnetCollectDistance = 0.2048f;
	public float coinMagnetAttractDistance = 8f;
	
	// Powerup 
	public float powerupAppearChance = 0.25f;
	public float powerupCollectHeight = 0.6f;
	public float powerupCollect2DDist = 0.3f;
	
	// Player action timings in sec
	public float playerJumpTime = 1f;
	public float playerDuckTime = 1f;
	public float playerStumbleTime = 0.5f;
	public float playerJumpHeight = 1f;
	
	public float staminaPerGame = 200f; // Stamina game counts as 1 stamina game play
	
	public int shortInvisibleDist = 100;
	
	
	public float boostInvincibleTime = 2f;
	public float resInvincibleTime = 6f;
	public int playerStartControlCellNum = 2;
	public float roadDistancePerCell = 8f;
	
	public bool playerSpeedLerpMaxSpeed = false;
	
	// GLTD Settings
	public float flightHeight = 3f;
	
	// Wings
	public float _playerFlightLerp = 20f;
	public float _coinFlightLerp = 20f;
	public float wingActiveTimeout = 3f;
	
	public bool hasPlayerDefaultJumpCurve;
	public AnimationCurve playerDefaultJumpCurve = null;
	
	public bool noChaserDeaths = false;
	public float characterSize = 1f;
	public float chaserSize = 1f;
	public bool flightMode;
	public float runSpeed = 1.2f;
	
	public float playerCameraWobbleFactor = 0f;
	
	
	public static void SetInstance(GlobalSettings s) {
		if (_Instance != null) {
		}
		_Instance = s;
	}
	
	public static GlobalSettings GetInstance() {
		if (_Instance == null) {
		}
		return _Instance;
	}
	
	
	public bool PlayerSpeedUseLerp {
		get {
			return playerSpeedUseLerp;
		}
		set {
			playerSpeedUseLerp = value;
		}
	}
	
	public float PlayerSpeedLerp {
		get {
			return playerSpeedLerp;
		}
		set {
			playerSpeedLerp = value;
		}
	}
	
	/// <summary>
	/// Reads and writes playerResSpeedRecoverTime rather than a field of its own, so setting it
	/// changes the recover time.
	/// </summary>
	public float PlayerResSpeedLerp {
		get {
			return playerResSpeedRecoverTime;
		}
		set {
			playerResSpeedRecoverTime = value;
		}
	}
	
	/// <summary>
	/// Wraps coinMagnetAttractDistance directly; the property name is spelled differently from the
	/// field.
	/// </summary>
	public float CoinMagenetAttractDistance {
		get {
			return coinMagnetAttractDistance;
		}
		set {
			coinMagnetAttractDistance = value;
		}
	}
	
	public float PlayerJumpHeight {
		get {
			return playerJumpHeight;
		}
		set {
			playerJumpHeight = value;
		}
	}
	
	public float StaminaPerGame {
		get {
			return staminaPerGame;
		}
		set {
			staminaPerGame = value;
		}
	}
	
	/// <summary>
	/// Runs when Unity loads the component; from then on GetInstance returns it unless another
	/// component wakes or SetInstance is called.
	/// </summary>
	void Awake() {
		_Instance = this;
	}
}
