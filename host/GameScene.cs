/*
 * Builds the game scene in code and registers every asset it later loads by path. Create runs in a
 * fixed order. It snapshots the existing roots and makes the prefabs once, keeping them in
 * statics. It then makes the singleton controllers, the road, coins, powerups, runners and chaser,
 * GameController, the camera, the character-screen entries and the UI. Last, it fills null
 * serialized fields on everything made since the snapshot. Prefabs are registered under the paths
 * Resources.Load asks for: Themes/Forest/<tile>, CoinTiles/<name>, Powerups/<name> and
 * Effects/<name>.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The "game" scene, as its scene file would hold it: the singletons, the road, coin and powerup
/// controllers with their inspector values, the main camera, one runner per role (also the
/// character-screen entries "1".."7"), the chaser, the views (GameUI under "UI"), and the prefabs
/// that Resources.Load asks for (road tiles of one theme, coin tiles, powerups) plus the effect
/// prefabs the runners instantiate. Art is blank: objects with only what the code looks up.
/// </summary>
public static class GameScene {

	/// <summary>
	/// ThemeName names the theme object, its themeName and its floor material. ThemeMeshPath is
	/// both the theme's meshPath and the folder the road tiles are registered under, so the plain
	/// tile becomes Themes/Forest/I-Tile.
	/// </summary>
	public const string ThemeName = "Forest";
	public const string ThemeMeshPath = "Forest";
	/// <summary>
	/// Sizes both the runner array and the character-screen entries; runner i (counting from 0)
	/// gets role ID i + 1, so the IDs run from "1" to "7".
	/// </summary>
	public const int RoleCount = 7;

	/// <summary>
	/// Static, so it outlives a single Create call; a later Create can skip rebuilding the assets.
	/// </summary>
	static bool prefabsMade;
	/// <summary>
	/// The effect prefabs are set by MakePrefabs and read by MakeRunner, so every runner holds the
	/// same instances.
	/// </summary>
	static EffectParticle fxBoost, fxMagnet, fxInvisible;
	static GameObject fxSlide, fxCrash, fxSplash, fxResurrection, fxEnableWings, fxThruObstacle, fxPickPowerup, fxPickStamina, boostingBird;

	public static void Create() {
		// Roots that already exist are excluded from the final fill, so it touches only objects
		// this call creates.
		HashSet<GameObject> before = new HashSet<GameObject>(Runtime.Roots());

		// Must run before MakeRunner, which copies the static effect fields that this call sets.
		MakePrefabs();

		// ---- singletons (each sets its static instance in Awake)
		GlobalSettings settings = Build.Obj("GlobalSettings").AddComponent<GlobalSettings>();
		settings.playerTiltSensitivity = 8f;
		settings.hasPlayerDefaultJumpCurve = false;
		// The curve has no keys; it only gives the field a value.
		settings.playerDefaultJumpCurve = new AnimationCurve();
		Build.Obj("UserController").AddComponent<UserController>();
		Build.Obj("RolesController").AddComponent<RolesController>();
		Build.Obj("AttributeController").AddComponent<AttributeController>();
		Build.Obj("ValrelioStageInfoController").AddComponent<ValrelioStageInfoController>();
		PriceController price = Build.Obj("PriceController").AddComponent<PriceController>();
		price._config = new PriceControllerConfig();
		Build.Obj("TimeController").AddComponent<TimeController>();
		Build.Obj("MailController").AddComponent<MailController>();
		Build.Obj("DailyMissionController").AddComponent<DailyMissionController>();
		Build.Obj("GiftController").AddComponent<GiftController>();
		RankingListController ranking = Build.Obj("RankingListController").AddComponent<RankingListController>();
		ranking.rankingList = new List<Ranking>();
		Build.Obj("GameInfoController").AddComponent<GameInfoController>();
		Build.Obj("InputController").AddComponent<InputController>();
		AddAudioContainer();
		// The Android side sends its payment callback to this object by name.
		Build.Obj("ValrelioJavaCallCpp").AddComponent<ValrelioJavaCallCpp>();
		Build.Obj("TutorialController").AddComponent<TutorialController>();

		PoolItems pool = Build.Obj("PoolItems").AddComponent<PoolItems>();
		// The pool's items parent is its own child object named Items.
		pool.items = Build.Obj("Items", pool.gameObject);

		// ---- road
		RoadController road = Build.Obj("RoadController").AddComponent<RoadController>();
		road._config = new RoadControllerConfig();
		road._config.alwaysITilesBetweenObstacles = true;
		road._config.doubleHalfTileLength = false;
		road._config.poolInstanceCount = 12;
		road._config.poolInstanceCount_I = 18;
		road._config.poolInstanceCount_Interior = 8;
		// The single theme is a child of RoadController named after it. Its meshPath points at the
		// folder MakeRoadTiles registers the tiles into.
		RoadTheme theme = Build.Add<RoadTheme>(road.gameObject, ThemeName);
		theme.themeName = ThemeName;
		theme.meshPath = ThemeMeshPath;
		// The same Material instance is shared by the theme and by the Floor object made below.
		theme.floorMaterial = Mat("floor_" + ThemeName);
		theme.showFloor = true;
		theme.fogColor = new Color(0.6f, 0.7f, 0.8f);
		theme.BGM = "bgm_forest";
		road.roadThemes = new RoadTheme[] { theme };
		GameObject floor = Build.Obj("Floor");
		floor.AddComponent<MeshRenderer>().sharedMaterial = theme.floorMaterial;
		road.floor = floor;

		// ---- coins
		CoinsController coins = Build.Obj("CoinsController").AddComponent<CoinsController>();
		coins._config = new CoinsControllerConfig();
		// The coin meshes only carry a name and have no vertices, unlike the tile quads.
		coins.mesh_Y = NamedMesh("coin_yellow");
		coins.mesh_B = NamedMesh("coin_blue");
		coins.mesh_R = NamedMesh("coin_red");
		// Entries makes one entry per row, all of the given type. The straight tile gets three
		// (Left, Middle, Right); the jump and duck tiles get one in the middle.
		coins.coinTile_I_entry = Entries(CoinTileType.I, TileRow.Left, TileRow.Middle, TileRow.Right);
		coins.coinTile_Switch_entry = Entries(CoinTileType.I_Jump, TileRow.Middle);
		coins.coinTile_I_Broken_entry = Entries(CoinTileType.I_Jump, TileRow.Middle);
		coins.coinTile_I_Jump_entry = Entries(CoinTileType.I_Jump, TileRow.Middle);
		coins.coinTile_I_JumpDuck_entry = Entries(CoinTileType.I, TileRow.Middle);
		coins.coinTile_I_Duck_entry = Entries(CoinTileType.I, TileRow.Middle);
		// Half tiles: the hole is on the left of an _L tile, so the coins run on the right.
		coins.coinTile_I_Half_entry = Entries(CoinTileType.Half_S, TileRow.Right);
		coins.coinTile_I_Half_Front_entry = Entries(CoinTileType.Half_S, TileRow.Right);
		coins.coinTile_I_Half_Rear_entry = Entries(CoinTileType.Half_S, TileRow.Right);
		coins.coinTile_I_Half_Both_entry = Entries(CoinTileType.Half_S, TileRow.Middle);
		coins.coinTile_I_Half_Wide_entry = Entries(CoinTileType.Half_S, TileRow.Right);
		coins.coinTile_I_Half_Mid_entry = Entries(CoinTileType.Half_S, TileRow.Left, TileRow.Right);
		coins.coinTile_I_Side = Entries(CoinTileType.Half_S, TileRow.Middle, TileRow.Right);
		coins.coinTile_L_entry = Entries(CoinTileType.L, TileRow.Middle);
		coins.coinTile_T_entry = Entries(CoinTileType.T, TileRow.Middle);

		// ---- powerups
		PowerupsController powerups = Build.Obj("PowerupsController").AddComponent<PowerupsController>();
		powerups._config = new PowerupsControllerConfig();

		// ---- the runners (one per role), the chaser and the game controller
		GameObject runnersRoot = Build.Obj("Runners");
		// Runner i is made with ID i + 1, so runners[0] plays role "1"; GameController and the
		// character screen both index this same array.
		PlayerController[] runners = new PlayerController[RoleCount];
		for(int i = 0; i < RoleCount; i++) {
			runners[i] = MakeRunner(runnersRoot, i + 1);
		}
		ChaserController chaser = MakeChaser();

		GameController game = Build.Obj("GameController").AddComponent<GameController>();
		game.runners = runners;
		game.chaser = chaser;

		// ---- camera
		GameObject startTile = Build.Obj("StartTile");
		// The start tile carries a 6-unit quad and is handed to the camera as its startTile.
		startTile.AddComponent<MeshFilter>().sharedMesh = QuadMesh("start_tile");
		startTile.AddComponent<MeshRenderer>();
		GameObject points = Build.Obj("CameraPoints");
		// A yaw of 180 turns a point's forward to -z, and a yaw of 0 to +z. The opening path runs
		// from 2 units ahead of the origin at height 1.6 to 7.5 behind it at height 2.4.
		Transform titleTarget = Point(points, "TitleTarget", new Vector3(0f, 1f, -3f), 180f);
		Transform openingStart = Point(points, "OpeningCamPt", new Vector3(0f, 1.6f, 2f), 180f);
		Transform openingEnd = Point(points, "OpeningCamPtEnd", new Vector3(0f, 2.4f, -7.5f), 0f);
		MakeMainCamera(startTile, titleTarget, openingStart, openingEnd);

		// ---- the character screen shows the runners themselves
		RenderCharacterController render = Build.Obj("RenderCharacter").AddComponent<RenderCharacterController>();
		render.renderCamera = Build.Add<Camera>(render.gameObject, "RenderCamera");
		render.entries = new List<RenderCharacterEntry>();
		for(int i = 0; i < RoleCount; i++) {
			RenderCharacterEntry entry = new RenderCharacterEntry();
			// characterID matches the runner's playerCharacter, since both are (i + 1).ToString().
			entry.characterID = (i + 1).ToString();
			entry.character = runners[i];
			// Each entry gets its own camera point under RenderCharacter. All of them sit at (0,
			// 1.3, -0.5) facing -z.
			entry.camPt = Point(render.gameObject, "CamPt_" + (i + 1), new Vector3(0f, 1.3f, -0.5f), 180f);
			render.entries.Add(entry);
		}

		// ---- the views
		GameObject ui = Build.Obj("UI");
		// The views are made before the final fill, so their components get their null fields
		// filled as well.
		GameUI.Build(ui);

		// Only null fields are written, so every value set above stays as it is.
		Build.FillSerialized(before);
	}

	// ------------------------------------------------------------------ audio

	static readonly string[] sfxIDs = {
		// AudioContainer.getAudioClip (runner, chaser)
		"game_slide", "game_fall_hole", "game_jump", "game_hit_obstacle", "game_tripping",
		"game_be_caught", "penguin_yeah", "game_shield", "roar",
		// AudioController.PlaySE
		"btn_generic", "generic", "ui_countdown", "ui_upgrade", "game_boost", "game_invis",
		"game_magnet", "game_resurrect"
	};
	/// <summary>
	/// bgm_forest is the same ID the theme's BGM names.
	/// </summary>
	static readonly string[] musicIDs = { "bgm_title", "bgm_forest" };

	/// <summary>An AudioContainer holding a clip for every ID the code plays (JOBS.md App. C).</summary>
	public static AudioContainer AddAudioContainer() {
		AudioContainer container = Build.Obj("AudioContainer").AddComponent<AudioContainer>();
		container.d_audioList = new List<AudioClip>();
		container.d_musicList = new List<AudioClip>();
		container.list_sfxList = new List<SFXSet>();
		container.list_musicList = new List<SFXSet>();
		// Effect clips get a length of 1 second and music clips 60 seconds; each clip is stored
		// under its ID.
		foreach(string id in sfxIDs) {
			container.list_sfxList.Add(Sfx(id, 1f));
		}
		foreach(string id in musicIDs) {
			container.list_musicList.Add(Sfx(id, 60f));
		}
		return container;
	}

	/// <summary>
	/// Pairs an ID with a blank clip of the same name and the given length.
	/// </summary>
	static SFXSet Sfx(string id, float length) {
		AudioClip clip = new AudioClip();
		clip.name = id;
		clip.length = length;
		SFXSet set = new SFXSet();
		set.ID = id;
		set.audioClip = clip;
		return set;
	}

	// ------------------------------------------------------------------ runners and chaser

	static PlayerController MakeRunner(GameObject parent, int id) {
		GameObject go = Build.Obj("Runner_" + id, parent);
		// This Animation receives every clip that Clip makes for this runner, each under its own
		// name.
		Animation anim = go.AddComponent<Animation>();
		go.AddComponent<AudioSource>();

		PlayerController p = go.AddComponent<PlayerController>();
		p.playerCharacter = id.ToString();
		// Clip lengths run as follows: run 0.8 s, stumble 0.5, idle 2 (both idle clips), every
		// death 1.5, standby 3, the rest 1.
		p.clipsRun = Clips(anim, 0.8f, "run");
		p.clipsJump = Clips(anim, 1f, "jump");
		p.clipsDuck = Clips(anim, 1f, "slide");
		p.clipsStumble = Clips(anim, 0.5f, "stumble");
		p.clipsIdle = Clips(anim, 2f, "idle", "idle_look");
		p.clipsActivated = Clips(anim, 1f, "activated");
		p.clipDieGap = Clip(anim, "die_gap", 1.5f);
		p.clipDieWall = Clip(anim, "die_wall", 1.5f);
		p.clipDieDuck = Clip(anim, "die_duck", 1.5f);
		p.clipDieJump = Clip(anim, "die_jump", 1.5f);
		p.clipDieBomb = Clip(anim, "die_bomb", 1.5f);
		p.clipDieMonster = Clip(anim, "die_monster", 1.5f);
		p.clipStandby = Clip(anim, "standby", 3f);
		p.clipsStandbyAlternate = new List<AnimationClip>();
		p.clipActive = Clip(anim, "active", 1f);
		Clip(anim, "boost", 1f);	// startBoost plays it by name
		p.curveJump = new AnimationCurve();
		p.hasCustomJumpCurve = false;

		// Root serves as both rootTransform and charPivotPoint, and the body mesh hangs under it.
		GameObject root = Build.Obj("Root", go);
		p.rootTransform = root.transform;
		p.charPivotPoint = root;
		GameObject body = Build.Obj("Body", root);
		body.AddComponent<MeshFilter>().sharedMesh = QuadMesh("runner_" + id);
		MeshRenderer bodyRenderer = body.AddComponent<MeshRenderer>();
		// There is one DynamicMat set. The renderer starts on matNormal. The other two materials
		// are named after the ID, for example runner_3_invisible and runner_3_wing.
		DynamicMat mats = new DynamicMat();
		mats.renderer = bodyRenderer;
		mats.matNormal = Mat("runner_" + id);
		mats.matInvisible = Mat("runner_" + id + "_invisible");
		mats.matWing = Mat("runner_" + id + "_wing");
		bodyRenderer.sharedMaterial = mats.matNormal;
		p.dynamicMats = new DynamicMat[] { mats };

		GameObject wings = Build.Obj("AngelWings", go);
		wings.AddComponent<MeshRenderer>();
		// The wings exist from the start but stay hidden until something activates them.
		wings.SetActive(false);
		p.angelWings = wings;
		p.shadowProjector = Build.Obj("ShadowProjector", go);
		p.shadowPlane = Build.Obj("ShadowPlane", go);
		p.shadowPlane.AddComponent<MeshRenderer>();
		p.camPt = Build.Obj("CamPt", go).transform;

		// These are the shared effect prefabs. When MakePrefabs returns early, they still hold the
		// instances from the first build.
		p.boostingBird = boostingBird;
		p.effect_boost = fxBoost;
		p.effect_magnet = fxMagnet;
		p.effect_invisible = fxInvisible;
		p.effect_slide = fxSlide;
		p.effect_crash = fxCrash;
		p.effect_splash = fxSplash;
		p.effect_resurrection = fxResurrection;
		p.effect_enableWings = fxEnableWings;
		p.effect_thruObstacleAtBoost = fxThruObstacle;
		p.effect_pickPowerup = fxPickPowerup;
		p.effect_pickStamina = fxPickStamina;

		// The upgrade lists are empty because the blank runner has no boot, helmet or shield
		// parts.
		p.bootsAnimation = new List<Animation>();
		p.boots = new List<SkinnedMeshRenderer>();
		p.helmetUpgrades = new List<Transform>();
		p.shieldUpgrades = new List<Transform>();
		p.bootsUpgrades = new List<Transform>();

		// Where PlayerController.reset puts it (children made at the origin move along).
		go.transform.position = new Vector3(0f, 0.8f, -3f);
		// GameController activates the runner of the current role when a run starts.
		go.SetActive(false);
		return p;
	}

	static ChaserController MakeChaser() {
		// The chaser is laid out like a runner but has four clip lists and no effects. It stands
		// at z -6, three units behind a runner's start at -3, and stays active.
		GameObject go = Build.Obj("Chaser");
		Animation anim = go.AddComponent<Animation>();
		go.AddComponent<AudioSource>();
		Build.Obj("Body", go).AddComponent<MeshRenderer>();
		ChaserController c = go.AddComponent<ChaserController>();
		c.clipsRun = Clips(anim, 0.8f, "chaser_run");
		c.clipsJump = Clips(anim, 1f, "chaser_jump");
		c.clipsDuck = Clips(anim, 1f, "chaser_slide");
		c.clipsEatPlayer = Clips(anim, 1.5f, "chaser_eat");
		go.transform.position = new Vector3(0f, 0.8f, -6f);
		return c;
	}

	/// <summary>
	/// Makes a blank clip with the given length and adds it to the Animation under the same name,
	/// so playing it by name finds it.
	/// </summary>
	static AnimationClip Clip(Animation anim, string name, float length) {
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		clip.length = length;
		anim.AddClip(clip, name);
		return clip;
	}

	/// <summary>
	/// Every name shares one length, and the list keeps the order of the names.
	/// </summary>
	static List<AnimationClip> Clips(Animation anim, float length, params string[] names) {
		List<AnimationClip> list = new List<AnimationClip>();
		foreach(string name in names) {
			list.Add(Clip(anim, name, length));
		}
		return list;
	}

	// ------------------------------------------------------------------ camera

	static void MakeMainCamera(GameObject startTile, Transform titleTarget, Transform openingStart, Transform openingEnd) {
		GameObject go = Build.Obj("Main Camera");
		// Unity's Camera.main finds the camera by this tag.
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0f, 2.5f, 1.5f);
		Camera camera = go.AddComponent<Camera>();
		camera.fieldOfView = 60f;
		go.AddComponent<Skybox>().material = Mat("skybox");
		go.AddComponent<AudioListener>();

		CameraController cam = go.AddComponent<CameraController>();
		cam.startTile = startTile;
		cam.defaultTargetTransform = titleTarget;
		cam.openingCamPt = openingStart;
		cam.openingCamPtEnd = openingEnd;
		cam.openingCamSlerp = 1.5f;
		cam.cellDistToFollow = 16f;
		cam.defaultFOV = 60f;

		// The follow offsets differ per state. START uses Y 1.2 and Z 4.5, while RUN uses 1.8 and
		// 3.6. JUMP and BOOST raise both values and DUCK lowers both.
		cam.followDistanceX_START = 0f;
		cam.followDistanceY_START = 1.2f;
		cam.followDistanceZ_START = 4.5f;

		cam.followDistanceX_RUN = 0f;
		cam.followDistanceY_RUN = 1.8f;
		cam.followDistanceZ_RUN = 3.6f;
		cam.followDistanceY_RUN_NORMAL = 1.8f;
		cam.followDistanceZ_RUN_NORMAL = 3.6f;
		cam.followDistanceY_RUN_JUMP = 2.1f;
		cam.followDistanceZ_RUN_JUMP = 3.9f;
		cam.followDistanceY_RUN_DUCK = 1.5f;
		cam.followDistanceZ_RUN_DUCK = 3.3f;
		cam.followDistanceY_RUN_BOOST = 2.4f;
		cam.followDistanceZ_RUN_BOOST = 4.6f;
		cam.lookAhead = 2f;

		cam.followDistanceX_TUNNEL = 0f;
		cam.followDistanceY_TUNNEL = 1.2f;
		cam.followDistanceZ_TUNNEL = 3f;

		cam.followDistanceX_CHAR_STORE = 0f;
		cam.followDistanceY_CHAR_STORE = 0.6f;
		cam.followDistanceZ_CHAR_STORE = 3f;
		cam.followDistanceX_CHAR_STORE_UPGRADE = 0.6f;
		cam.followDistanceY_CHAR_STORE_UPGRADE = 0.6f;
		cam.followDistanceZ_CHAR_STORE_UPGRADE = 2.4f;

		cam._tiltToAngleY = 8f;
		cam._tiltToAngleZDelta = 20f;
		cam._turnToAngleZ = 0.5f;

		cam.dollyMode = true;
		cam.dollyTime = 1f;
		cam.dollyFOV = 75f;
		// The dolly curve climbs from 0 to 1 by 0.3 of its span and falls back to 0 at the end.
		// The start dolly curve falls from 1 to 0 across its span.
		cam.dollyCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.3f, 1f), new Keyframe(1f, 0f));
		cam.startDollyTime = 1.5f;
		cam.startDollyFOV = 45f;
		cam.startDollyCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
	}

	/// <summary>
	/// Makes a named child at a world position, turned by yaw degrees about y. The parents used
	/// here sit at the origin, so world and local positions match.
	/// </summary>
	static Transform Point(GameObject parent, string name, Vector3 position, float yaw) {
		Transform t = Build.Obj(name, parent).transform;
		t.position = position;
		t.rotation = Quaternion.Euler(0f, yaw, 0f);
		return t;
	}

	// ------------------------------------------------------------------ prefabs

	/// <summary>
	/// Registers the prefabs once (they are assets and survive loads): road tiles of the theme,
	/// coin tiles, powerups and the effects.
	/// </summary>
	static void MakePrefabs() {
		// Assets survive loads (and Runtime.Reset): made once.
		if(prefabsMade && Resources.Load("Themes/" + ThemeMeshPath + "/I-Tile") != null) {
			return;
		}
		prefabsMade = true;
		MakeRoadTiles();
		MakeCoinTiles();
		MakePowerup("Boost", PowerupsController.PowerupType.Boost);
		MakePowerup("Invisibility", PowerupsController.PowerupType.Invisible);
		MakePowerup("Magnet", PowerupsController.PowerupType.Magnet);

		// The last segment of each path names its object, so Effects/Boost makes "Boost". For the
		// ParticleSystem and MeshRenderer effects, only the GameObject is kept.
		fxBoost = Effect<EffectParticle>("Effects/Boost");
		fxMagnet = Effect<EffectParticle>("Effects/Magnet");
		fxInvisible = Effect<EffectParticle>("Effects/Invisible");
		fxSlide = Effect<ParticleSystem>("Effects/Slide").gameObject;
		fxCrash = Effect<ParticleSystem>("Effects/Crash").gameObject;
		fxSplash = Effect<ParticleSystem>("Effects/Splash").gameObject;
		fxResurrection = Effect<ParticleSystem>("Effects/Resurrection").gameObject;
		fxEnableWings = Effect<ParticleSystem>("Effects/EnableWings").gameObject;
		fxThruObstacle = Effect<ParticleSystem>("Effects/ThruObstacle").gameObject;
		fxPickPowerup = Effect<ParticleSystem>("Effects/PickPowerup").gameObject;
		fxPickStamina = Effect<ParticleSystem>("Effects/PickStamina").gameObject;
		boostingBird = Effect<MeshRenderer>("Effects/BoostingBird").gameObject;
	}

	static T Effect<T>(string path) where T : Component {
		// With no slash in the path, LastIndexOf gives -1 and the whole path becomes the name. The
		// object is filled before it is registered under the full path.
		GameObject go = Build.Obj(path.Substring(path.LastIndexOf('/') + 1));
		T component = go.AddComponent<T>();
		Build.FillSerialized(go);
		Runtime.RegisterPrefab(path, go);
		return component;
	}

	/// <summary>
	/// Every tile RoadController loads, under Themes/&lt;meshPath&gt;/. Obstacle tiles carry a
	/// CellCollider child with the zones CellCollider.getCollisionResult reads: progress along the
	/// cell from 0 to 1, and lean zones in the runner's tilt units (about -0.4 to 0.4; the _R tiles
	/// mirror them). A runner at tilt 0 falls into the hole of a half tile and must tilt past it.
	/// </summary>
	static void MakeRoadTiles() {
		// The plain tiles get no callback and therefore no CellCollider child.
		Tile("I-Tile_Opening", null);
		Tile("I-Tile_Tunnel_Interior", null);
		Tile("I-Tile", null);
		Tile("L-Tile", null);
		Tile("T-Tile", null);
		// gaps: jump from 0.35 to 0.62 (a late jump that only just fails trips the runner)
		Tile("I-Tile_Switch", c => { Jump(c, 0.35f, 0.45f, 0.55f, 0.62f); });
		Tile("I-Tile_Broken", c => { Jump(c, 0.35f, 0.45f, 0.55f, 0.62f); });
		// a barrier to jump over
		Tile("I-Tile_Jump", c => { Jump(c, 0.45f, 0.5f, 0.5f, 0.55f); });
		// a bar to slide under; the low one can also be jumped
		Tile("I-Tile_Duck", c => { c.duckActive = true; c.duckStart = 0.45f; c.duckEnd = 0.55f; });
		Tile("I-Tile_Duck_Jump", c => { c.duckActive = true; c.duckStart = 0.45f; c.duckEnd = 0.55f; c.canJumpOverDuck = true; });
		// half holes: the left part of an _L tile is missing
		Tile("I-Tile_Half", c => { Lean1(c, 0f, 1f, -0.6f, 0.2f); });
		// Front covers progress 0 to 0.5 and Rear covers 0.5 to 1. Wide stretches the zone to 0.35
		// and Mid narrows it to -0.2..0.2. Side ends at -0.1, which leaves tilt 0 outside it.
		Tile("I-Tile_Half_Front", c => { Lean1(c, 0f, 0.5f, -0.6f, 0.2f); });
		Tile("I-Tile_Half_Rear", c => { Lean1(c, 0.5f, 1f, -0.6f, 0.2f); });
		Tile("I-Tile_Half_Wide", c => { Lean1(c, 0f, 1f, -0.6f, 0.35f); });
		Tile("I-Tile_Half_Mid", c => { Lean1(c, 0f, 1f, -0.2f, 0.2f); });
		Tile("I-Tile_Side", c => { Lean1(c, 0f, 1f, -0.6f, -0.1f); });
		// S: left hole in the front half, right hole in the rear half
		Tile("I-Tile_Half_S", c => {
			// Between 0.45 and 0.55 neither zone applies. The rear zone, -0.2 to 0.6, is the front
			// zone's span mirrored around 0.
			Lean1(c, 0f, 0.45f, -0.6f, 0.2f);
			c.lean2Active = true;
			c.lean2Start = 0.55f;
			c.lean2End = 1f;
			c.lean2Left = -0.2f;
			c.lean2Right = 0.6f;
			c.lean2EdgeWidth = 0.15f;
		});
	}

	static void Jump(CellCollider c, float start, float splat, float stumble, float end) {
		c.jumpActive = true;
		c.jumpStart = start;
		c.jumpSplat = splat;
		c.jumpStumble = stumble;
		c.jumpEnd = end;
	}

	/// <summary>
	/// Every lean zone made through this helper gets an edge width of 0.15.
	/// </summary>
	static void Lean1(CellCollider c, float start, float end, float left, float right) {
		c.lean1Active = true;
		c.lean1Start = start;
		c.lean1End = end;
		c.lean1Left = left;
		c.lean1Right = right;
		c.lean1EdgeWidth = 0.15f;
	}

	/// <summary>
	/// A tile prefab gets a Mesh child with a quad and a material named after the tile. It gets a
	/// CellCollider child only when a callback is given.
	/// </summary>
	static void Tile(string name, System.Action<CellCollider> collider) {
		GameObject tile = Build.Obj(name);
		GameObject mesh = Build.Obj("Mesh", tile);
		mesh.AddComponent<MeshFilter>().sharedMesh = QuadMesh(name);
		mesh.AddComponent<MeshRenderer>().sharedMaterial = Mat(name);
		if(collider != null) {
			CellCollider c = Build.Add<CellCollider>(tile, "CellCollider");
			// splatSound is set before the callback runs, so a callback can replace it. The fill
			// comes afterwards, so it only touches fields both left null.
			c.splatSound = "";
			collider(c);
		}
		Build.FillSerialized(tile);
		Runtime.RegisterPrefab("Themes/" + ThemeMeshPath + "/" + name, tile);
	}

	/// <summary>
	/// Coin tiles under CoinTiles/: a CoinSetController and a child "PARENT" holding the coins at
	/// the runner's height along the cell (the jump tile's coins arc over the obstacle).
	/// </summary>
	static void MakeCoinTiles() {
		// The straight tiles carry five coins 1.2 apart across the cell, while the L and T tiles
		// carry three, from -2.4 to 0.
		CoinTile("Coin_I", new float[] { -2.4f, -1.2f, 0f, 1.2f, 2.4f }, 0f);
		CoinTile("Coin_Half_S", new float[] { -2.4f, -1.2f, 0f, 1.2f, 2.4f }, 0f);
		CoinTile("Coin_I_Jump", new float[] { -2.4f, -1.2f, 0f, 1.2f, 2.4f }, 1f);
		CoinTile("Coin_L", new float[] { -2.4f, -1.2f, 0f }, 0f);
		CoinTile("Coin_T", new float[] { -2.4f, -1.2f, 0f }, 0f);
	}

	static void CoinTile(string name, float[] zs, float arc) {
		GameObject tile = Build.Obj(name);
		CoinSetController set = tile.AddComponent<CoinSetController>();
		// localZs starts empty; only the coin array is filled here.
		set.localZs = new List<float>();
		GameObject parent = Build.Obj("PARENT", tile);
		CoinController[] coins = new CoinController[zs.Length];
		for(int i = 0; i < zs.Length; i++) {
			GameObject coin = Build.Obj("Coin_" + (i + 1), parent);
			// The height is 0.8 + arc * (1 - (z/3)^2). For the jump tile (arc 1), z 0 gives 1.8, z
			// ±1.2 gives 1.64 and z ±2.4 gives 1.16. With arc 0, every coin sits at 0.8.
			float t = zs[i] / 3f;
			coin.transform.localPosition = new Vector3(0f, 0.8f + arc * (1f - t * t), zs[i]);
			coin.AddComponent<MeshFilter>();
			coin.AddComponent<MeshRenderer>();
			CoinController cc = coin.AddComponent<CoinController>();
			GameObject shadow = Build.Obj("Shadow", coin);
			shadow.AddComponent<MeshRenderer>();
			cc.shadow = shadow;
			coins[i] = cc;
		}
		set.coins = coins;
		Build.FillSerialized(tile);
		Runtime.RegisterPrefab("CoinTiles/" + name, tile);
	}

	static CoinTileEntry[] Entries(CoinTileType type, params TileRow[] rows) {
		// An empty rows list gives an empty array.
		CoinTileEntry[] entries = new CoinTileEntry[rows.Length];
		for(int i = 0; i < rows.Length; i++) {
			entries[i] = new CoinTileEntry();
			entries[i].prefabType = type;
			entries[i].row = rows[i];
		}
		return entries;
	}

	static void MakePowerup(string name, PowerupsController.PowerupType type) {
		// The name sets both the registered path, such as Powerups/Magnet, and the mesh and
		// material names, such as powerup_Magnet.
		GameObject go = Build.Obj(name);
		PowerupController p = go.AddComponent<PowerupController>();
		p.powerupType = type;
		GameObject mesh = Build.Obj("Mesh", go);
		mesh.AddComponent<MeshFilter>().sharedMesh = QuadMesh("powerup_" + name);
		mesh.AddComponent<MeshRenderer>().sharedMaterial = Mat("powerup_" + name);
		Build.FillSerialized(go);
		Runtime.RegisterPrefab("Powerups/" + name, go);
	}

	// ------------------------------------------------------------------ blank art

	static Mesh NamedMesh(string name) {
		// The mesh only carries a name; it has no vertices.
		Mesh mesh = new Mesh();
		mesh.name = name;
		return mesh;
	}

	/// <summary>A flat quad one cell long (6 units, centred), so a cut along z has vertices to scale.</summary>
	static Mesh QuadMesh(string name) {
		Mesh mesh = NamedMesh(name);
		// Only the four corner vertices are set: x from -1 to 1 and z from -3 to 3. No triangles
		// are given.
		mesh.vertices = new Vector3[] {
			new Vector3(-1f, 0f, -3f), new Vector3(1f, 0f, -3f), new Vector3(-1f, 0f, 3f), new Vector3(1f, 0f, 3f)
		};
		return mesh;
	}

	static Material Mat(string name) {
		// A blank material that only carries a name, so lookups by name still find it.
		Material mat = new Material();
		mat.name = name;
		return mat;
	}
}
