/*
 * Places pooled coin tiles on newly created road cells and returns them to their pools when the
 * cells are released. On RoadController's OnCellCreated a roll decides whether the cell gets
 * coins. attachCoinsToCell then picks a tile entry for the cell type, fetches a matching pooled
 * prefab and aligns it to the entry's row. It gives each coin a random colour weighted by distance
 * and bonuses, then broadcasts CoinControllerEvent so subscribed coins reset their positions.
 * Pools are built in Start from Resources prefabs, so cells created before Start find null pools
 * and get no tile. GetInstance returns the last instance whose Awake ran.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class CoinsController : MonoBehaviour {
	#region Events and Handlers
	/// <summary>
	/// Static, so OnDestroy clears it, dropping every coin's subscription along with the
	/// controller.
	/// </summary>
	public static CoinControllerEventHandler CoinControllerEvent;
	public delegate void CoinControllerEventHandler();
	#endregion
	
	#region Singleton
	private static CoinsController _instance;
	public CoinsControllerConfig _config;
	#endregion
	//-------------------------------------------------------------------------
	public Mesh mesh_Y, mesh_B, mesh_R;
	// Setup prefabs
	public CoinTileEntry[] coinTile_Switch_entry;
	public CoinTileEntry[] coinTile_I_entry;
	public CoinTileEntry[] coinTile_I_Side;
	public CoinTileEntry[] coinTile_I_Half_entry;
	public CoinTileEntry[] coinTile_I_Half_Front_entry;
	public CoinTileEntry[] coinTile_I_Half_Rear_entry;
	public CoinTileEntry[] coinTile_I_Half_Both_entry;
	public CoinTileEntry[] coinTile_I_Half_Wide_entry;
	public CoinTileEntry[] coinTile_I_Half_Mid_entry;
	public CoinTileEntry[] coinTile_I_Broken_entry;
	public CoinTileEntry[] coinTile_I_Jump_entry;
	public CoinTileEntry[] coinTile_I_JumpDuck_entry;
	public CoinTileEntry[] coinTile_I_Duck_entry;
	public CoinTileEntry[] coinTile_L_entry;
	public CoinTileEntry[] coinTile_T_entry;
	
	private StaticModel_Pool _coinTiles_I;
	private StaticModel_Pool _coinTiles_I_Half_S;
	private StaticModel_Pool _coinTiles_I_Jump;
	private StaticModel_Pool _coinTiles_L;
	private StaticModel_Pool _coinTiles_T;

	//-------------------------------------------------------------------------
	public RoadCell problemCell;
	
	//-------------------------------------------------------------------------
	float _coinCreationChance = 1.0f;
	/// <summary>
	/// Indexed by CellQueueType cast to int, so the queue types must map to 0, 1 and 2. Each slot
	/// holds the latest roll and rolled cell for that queue.
	/// </summary>
	bool[] placingCoins = new bool[3];
	RoadCell[] placingRoadCell = new RoadCell[3];

	/// <summary>
	/// Reused by getCoinTileEntry, which clears it on each call.
	/// </summary>
	List<int> preferredIndice = new List<int>();
	public float CoinCreationChance
	{
		set{ _coinCreationChance = value; }
		get{ return _coinCreationChance; }
	}
	
	//-------------------------------------------------------------------------
	public StaticModel_Pool coinTiles_I { get {return _coinTiles_I;} }
	public StaticModel_Pool coinTiles_I_Half_S { get {return _coinTiles_I_Half_S;} }
	public StaticModel_Pool coinTiles_I_Jump { get {return _coinTiles_I_Jump;} }
	
	public StaticModel_Pool coinTiles_L { get {return _coinTiles_L;} }
	public StaticModel_Pool coinTiles_T { get {return _coinTiles_T;} }
	
	
	//-------------------------------------------------------------------------
	#region Event Handlers
	void ev_onPrepareRun() {
		// Restores the creation chance to 1 whenever a run is prepared.
		_coinCreationChance = 1.0f;
	}
	#endregion
	
	//-------------------------------------------------------------------------
	void addListeners()
	{
		GameController.OnPrepareRun += ev_onPrepareRun;
		
		RoadController.OnCellCreated += onCellCreated;
		RoadController.OnBeginCellRelease += onBeginCellRelease;
	}
	//-------------------------------------------------------------------------
	void removeListeners()
	{
		GameController.OnPrepareRun -= ev_onPrepareRun;
		
		RoadController.OnCellCreated -= onCellCreated;
		RoadController.OnBeginCellRelease -= onBeginCellRelease;
	}
	//-------------------------------------------------------------------------
	void Awake(){
		_instance = this;
		addListeners();
	}
	//-------------------------------------------------------------------------
	void OnDestroy(){
		removeListeners();
		CoinControllerEvent = null;
	}
	//-------------------------------------------------------------------------
	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <returns>The instance.</returns>
	public static CoinsController GetInstance()
	{
		return _instance;
	}
	
	//-------------------------------------------------------------------------
	void Start() {
		createPools();
	}
	
	//=============================================
	//			Create methods
	//=============================================
	//-------------------------------------------------------------------------
	void onCellCreated(RoadCell cell, int num, CellQueue queue, CellQueueType queueType){
		// no coins in tutorial
		if (GameController.GetInstance().mode == GameMode.Tutorial) {
			return;
		}

		// bonus : increae change to get a coin
		float ccc = ValrelioStageInfoController.GetInstance().getCurValrelioStageInfo().mCoinCreatedChance;
		
		// if magnet, 
		if (GameController.GetInstance().getCurrentPlayer())
		{
			// The stage's base chance rises by 0.5 while the player boosts or has a magnet, so 0.3
			// becomes 0.8. Because the roll is at most 1, a base of 0.5 or more then always
			// passes.
			if (GameController.GetInstance().getCurrentPlayer().isBoosting || GameController.GetInstance().getCurrentPlayer().magnetActive) {
				ccc+=0.5f;
			}
		}
		
		// roll the dice and setup stuff
		if (UnityEngine.Random.Range(0f, 1f) <= ccc) {
			placingCoins[(int)queueType] = true;
			placingRoadCell[(int)queueType] = cell;
		}else {
			placingCoins[(int)queueType] = false;
		}
		
		// Cells numbered below 4 never get coins, whatever the roll.
		if (num < 4) {
			placingCoins[(int)queueType] = false;
		}
		
		// okay, setup an actual coin tile on a whole road cell
		if (placingCoins[(int)queueType] ) {
			RoadCell preCell = placingRoadCell[(int)queueType];
			// Every tile is requested for the Middle row, so getCoinTileEntry prefers middle
			// entries whenever the cell type has any.
			TileRow preferredRow = TileRow.Middle;

			preCell.d_tag = "lastCell "+num+" "+queueType;

			attachCoinsToCell(cell, getCoinTileEntry(cell.type, preferredRow), "cell "+num+" "+queueType);
			cell.d_tag = "cell "+num+" "+queueType;
		}
	}
	//-------------------------------------------------------------------------
	public void attachCoinsToCell(RoadCell cell, CoinTileEntry entry, string debug_info) {
		StaticModel_PoolItem item = fetchTile(entry.prefabType);
		if (cell.coinObject != null) {
			// Draws a tall white ray for 60 seconds at a cell that already holds a coin object, as
			// a marker in the scene view.
			Debug.DrawRay(cell.mesh.transform.position, Vector3.up * 100, Color.white, 60);
		}
		// When the entry's type has no pool, nothing is attached and the cell keeps its previous
		// coinObject.
		if (item != null)
		{
			item.SetRenderers(item.prefabInstance,true);
			cell.coinObject = item.prefabInstance;
			// The recorded tile type lets onBeginCellRelease find the same pool later.
			cell.coinTileType = entry.prefabType;

			if (cell.mesh == null) {
				problemCell = cell;
			}

			item.prefabInstance.transform.position = cell.mesh.transform.position;
			// direction
			item.prefabInstance.transform.rotation = RoadCell.GetMeshOrientation( cell.direction, cell.type, cell.roadThemeSubSet );

			CoinSetController coinController = item.prefabInstance.GetComponent<CoinSetController>();
			coinController.init(cell);

			foreach (CoinController coin in coinController.coins) {
				// Each coin rolls its colour independently from the cell number, and its mesh is
				// swapped to match.
				CoinController.CoinValue value = getRandCoinType(cell.num);
				coin.GetComponent<MeshFilter>().mesh = value == CoinController.CoinValue.Yellow ? mesh_Y : (value == CoinController.CoinValue.Blue ? mesh_B : mesh_R);
				coin.coinValue = value;
			}
			SetupCoinPrefab(item.prefabInstance);

			//if we have a listener to this event
			if(CoinControllerEvent != null)
				CoinControllerEvent.Invoke();

			// Lateral offsets use the cell's first direction, with rows resolved through
			// getRealRow so that mirrored cell types shift the other way. Non-L tiles move 0.45
			// sideways. L tiles also move 0.45 back or forward, the sign depending on which group
			// of turn directions the cell has.
			Quaternion orientation = RoadCell.GetOrientation( RoadCell.getFirstDir( cell.direction ) );
			if ( getRealRow(cell.type, entry.row) == TileRow.Left ) {
				if (cell.type != RoadCell.CellType.L_Tile) {
					item.prefabInstance.transform.Translate( orientation * Vector3.left*0.45f, Space.World );
				}else if (cell.direction == RoadCell.cellDirection.north_west || cell.direction == RoadCell.cellDirection.east_north || cell.direction == RoadCell.cellDirection.south_east || cell.direction == RoadCell.cellDirection.west_south) {
					item.prefabInstance.transform.Translate( orientation * Vector3.left*0.45f, Space.World );
					item.prefabInstance.transform.Translate( orientation * Vector3.back*0.45f, Space.World );
				}else {
					item.prefabInstance.transform.Translate( orientation * Vector3.left*0.45f, Space.World );
					item.prefabInstance.transform.Translate( orientation * Vector3.forward*0.45f, Space.World );
				}
			}else if ( getRealRow(cell.type, entry.row) == TileRow.Right ) {
				if (cell.type != RoadCell.CellType.L_Tile) {
					item.prefabInstance.transform.Translate( orientation * Vector3.right*0.45f, Space.World );
				}else if (cell.direction == RoadCell.cellDirection.north_west || cell.direction == RoadCell.cellDirection.east_north || cell.direction == RoadCell.cellDirection.south_east || cell.direction == RoadCell.cellDirection.west_south) {
					item.prefabInstance.transform.Translate( orientation * Vector3.right*0.45f, Space.World );
					item.prefabInstance.transform.Translate( orientation * Vector3.forward*0.45f, Space.World );
				}else {
					item.prefabInstance.transform.Translate( orientation * Vector3.right*0.45f, Space.World );
					item.prefabInstance.transform.Translate( orientation * Vector3.back*0.45f, Space.World );
				}
			}

			// L Tile position fix, not very fixed
			if (cell.type == RoadCell.CellType.L_Tile) {
				// For L tiles the mesh rotation replaces the orientation set earlier; the
				// translations already applied stay in place.
				item.prefabInstance.transform.rotation = cell.mesh.transform.rotation;
			}
		}
	}
	//-------------------------------------------------------------------------
	void onBeginCellRelease(RoadCell cell) {

		if (cell.coinObject == null) {
			return;
		}
		// Uses the type recorded at attach time; with no matching pool the coin object stays on
		// the cell.
		StaticModel_Pool pool = getPool(cell.coinTileType);
		if (pool == null) {
			return;
		}
		// Finds the pool item that wraps this exact instance.
		IPoolItem item = pool.items.Find(i => (i.prefabInstance == cell.coinObject) );

		pool.release(item);
		cell.coinObject = null;
	}
	
	//-------------------------------------------------------------------------
	//			Helpers
	//-------------------------------------------------------------------------
	void createPools() {
		_coinTiles_I = new StaticModel_Pool();
		_coinTiles_I.initialise (_config.poolInstanceCountI, Resources.Load(_config.cointileResPath+"Coin_I" ) as GameObject );
		_coinTiles_I_Half_S = new StaticModel_Pool();
		_coinTiles_I_Half_S.initialise (_config.poolInstanceCount, Resources.Load(_config.cointileResPath+"Coin_Half_S" ) as GameObject );
		_coinTiles_I_Jump = new StaticModel_Pool();
		_coinTiles_I_Jump.initialise (_config.poolInstanceCount, Resources.Load(_config.cointileResPath+"Coin_I_Jump") as GameObject );

		_coinTiles_L = new StaticModel_Pool();
		_coinTiles_L.initialise (_config.poolInstanceCount, Resources.Load(_config.cointileResPath+"Coin_L" ) as GameObject );
		_coinTiles_T = new StaticModel_Pool();
		_coinTiles_T.initialise (_config.poolInstanceCount, Resources.Load(_config.cointileResPath+"Coin_T" ) as GameObject );
	}
	//-------------------------------------------------------------------------
	StaticModel_PoolItem fetchTile(CoinTileType type) {
		StaticModel_Pool pool = getPool(type);
		if (pool == null) {
			return null;
		}
		StaticModel_PoolItem item = (StaticModel_PoolItem)pool.fetch();
		return item;
	}

	//-------------------------------------------------------------------------
	StaticModel_Pool getPool(CoinTileType type) {
		// Only five tile types have pools; any other type yields null, which fetchTile and
		// onBeginCellRelease treat as nothing to do.
		switch (type) {
		case CoinTileType.I:
			return _coinTiles_I;
		case CoinTileType.I_Jump:
			return _coinTiles_I_Jump;
		case CoinTileType.Half_S:
			return _coinTiles_I_Half_S;

		case CoinTileType.L:
			return _coinTiles_L;
		case CoinTileType.T:
			return _coinTiles_T;
		}
		return null;
	}
	//-------------------------------------------------------------------------
	void SetupCoinPrefab(GameObject coinObject){
		GameObject rot90 = coinObject.transform.FindChild("PARENT").gameObject;
		// Moves the child named PARENT to the tile root's world position.
		rot90.transform.position = coinObject.transform.position;
	}
	//-------------------------------------------------------------------------
	bool hasTileRow(RoadCell.CellType cellType, TileRow row) {
		CoinTileEntry[] entry = getEntry(cellType);
		if (entry == null) {
			return false;
		}
		for (int i = 0; i < entry.Length; i++) {
			if (getRealRow( cellType, entry[i].row ) == row) {
				return true;
			}
		}
		return false;
	}
	//-------------------------------------------------------------------------
	TileRow getRealRow(RoadCell.CellType cellType, TileRow row) {
		bool needSwap = false;
		// Right-hand variants reuse the entry arrays of their left-hand twins, so their Left and
		// Right rows are swapped. For example, I_Tile_Side_R with an entry row of Left resolves to
		// Right. Middle is never swapped.
		if (row != TileRow.Middle) {
			switch(cellType) {
			case RoadCell.CellType.I_Tile_Half_Both_R:
			case RoadCell.CellType.I_Tile_Half_Front_R:
			case RoadCell.CellType.I_Tile_Half_Mid_R:
			case RoadCell.CellType.I_Tile_Half_Rear_R:
			case RoadCell.CellType.I_Tile_Half_Wide_R:
			case RoadCell.CellType.I_Tile_Side_R:
				needSwap = true;
				break;
			default:
				break;
			}
		}
		if (needSwap) {
			if (row == TileRow.Left) {
				return TileRow.Right;
			}else if (row == TileRow.Right) {
				return TileRow.Left;
			}
		}
		return row;
	}
	
	//-------------------------------------------------------------------------
	CoinTileEntry[] getEntry(RoadCell.CellType cellType) {
		CoinTileEntry[] entry = null;
		
		// Left and right variants of each half and side tile share one array; a cell type not
		// listed here returns null.
		switch(cellType) {
		case RoadCell.CellType.I_Tile:
			entry = coinTile_I_entry;
			break;
			
		case RoadCell.CellType.I_Tile_Broken:
			entry = coinTile_I_Broken_entry;
			break;

		case RoadCell.CellType.I_Tile_Duck:
			entry = coinTile_I_Duck_entry;
			break;

		case RoadCell.CellType.I_Tile_Half_Both_L:
		case RoadCell.CellType.I_Tile_Half_Both_R:
			entry = coinTile_I_Half_Both_entry;
			break;


		case RoadCell.CellType.I_Tile_Half_Front_L:
		case RoadCell.CellType.I_Tile_Half_Front_R:
			entry = coinTile_I_Half_Front_entry;
			break;

		case RoadCell.CellType.I_Tile_Half_L:
		case RoadCell.CellType.I_Tile_Half_R:
			entry = coinTile_I_Half_entry;
			break;

		case RoadCell.CellType.I_Tile_Half_Mid_L:
		case RoadCell.CellType.I_Tile_Half_Mid_R:
			entry = coinTile_I_Half_Mid_entry;
			break;
			
		case RoadCell.CellType.I_Tile_Half_Rear_R:
		case RoadCell.CellType.I_Tile_Half_Rear_L:
			entry = coinTile_I_Half_Rear_entry;
			break;
		case RoadCell.CellType.I_Tile_Half_Wide_L:
		case RoadCell.CellType.I_Tile_Half_Wide_R:
			entry = coinTile_I_Half_Wide_entry;
			break;

		case RoadCell.CellType.I_Tile_Jump:
			entry = coinTile_I_Jump_entry;
			break;

		case RoadCell.CellType.I_Tile_JumpDuck:
			entry = coinTile_I_JumpDuck_entry;
			break;

		case RoadCell.CellType.I_Tile_Side_L:
		case RoadCell.CellType.I_Tile_Side_R:
			entry = coinTile_I_Side;
			break;

		case RoadCell.CellType.I_Tile_Switch:
			entry = coinTile_Switch_entry;
			break;

		case RoadCell.CellType.L_Tile:
			entry = coinTile_L_entry;
			break;

		case RoadCell.CellType.T_Tile:
			entry = coinTile_T_entry;
			break;
			
		}
		return entry;
	}
	//-------------------------------------------------------------------------
	public CoinTileEntry getCoinTileEntry(RoadCell.CellType cellType, TileRow preferredRow = TileRow.Middle) {
		CoinTileEntry[] entry = getEntry(cellType);
		int rand = 0;
		preferredIndice.Clear();
		// Collects the indices whose resolved row matches the preference and picks one of them
		// uniformly; if none match, any entry may be chosen. Example: rows Left, Middle, Middle
		// give index 1 or 2 at even odds.
		for (int i = 0; i < entry.Length; i++) {
			if (getRealRow(cellType, entry[i].row) == preferredRow) {
				preferredIndice.Add(i);
			}
		}
		if (preferredIndice.Count != 0) {
			rand = preferredIndice[ UnityEngine.Random.Range(0, preferredIndice.Count) ];
		}else {
			rand = UnityEngine.Random.Range(0, entry.Length);
		}
		return entry[ rand ];
	}
	//-------------------------------------------------------------------------
	public bool isPlacingCoins(RoadCell cell) {
		// True while the cell is the latest rolled cell of any of the three queues, or already
		// holds a coin object.
		return (placingRoadCell[(int)CellQueueType.Active] == cell) || (placingRoadCell[(int)CellQueueType.Standby] == cell) || (placingRoadCell[(int)CellQueueType.Inactive] == cell) || cell.coinObject != null;
	}
	
	//-------------------------------------------------------------------------
	int getRandRow() {
		float rand = UnityEngine.Random.Range(0f, 1f);
		
		if (rand < 0.4f) {
			return RoadCell.ROW_RIGHT;
		}else if (rand < 0.6f) {
			return RoadCell.ROW_MIDDLE;
		}
		return RoadCell.ROW_LEFT;
	}
	//-------------------------------------------------------------------------
	int getRandRowOmit(int i) {
		float allChance = 1.0f;
		if (i == RoadCell.ROW_MIDDLE) {
			allChance -= 0.2f;
		} else {
			allChance -= 0.4f;
		}


		float rand = UnityEngine.Random.Range(0f, allChance);
		
		float sum = 0;
		if (rand < sum+0.4f && i != RoadCell.ROW_RIGHT) {
			return RoadCell.ROW_RIGHT;
		}
		if (i != RoadCell.ROW_RIGHT) {
			sum += 0.4f;
		}
		if (rand < sum+0.2f && i != RoadCell.ROW_MIDDLE) {
			return RoadCell.ROW_MIDDLE;
		}
		if (i != RoadCell.ROW_MIDDLE) {
			sum += 0.2f;
		}
		return RoadCell.ROW_LEFT;
	}

	CoinController.CoinValue getRandCoinType(int num) {

		Bonus bonus = GameInfoController.GetInstance().getTotalBonus();
		// Colour odds rise with road distance in three bands (below 500, below 1500, beyond) and
		// are multiplied by one plus the bonus level.
		float distance = num * GlobalSettings.GetInstance ().roadDistancePerCell;
		float BlueChance = 0.0f ;
		float RedChance = 0.0f ;
		if (distance < 500) {
			BlueChance = 0f;
			RedChance = 0.1f * (bonus.CoinRed + 1);
		} else if(distance < 1500) {
			BlueChance = 0.1f * (bonus.CoinBlue + 1);
			RedChance = 0.2f * (bonus.CoinRed + 1);
		} else {
			BlueChance = 0.15f * (bonus.CoinBlue + 1);
			RedChance = 0.3f * (bonus.CoinRed + 1);
		}

		// Blue and red are checked cumulatively on one roll. At distance 1000 with no bonus, rolls
		// from 0 to 0.1 give blue, 0.1 to 0.3 red, and the rest yellow. Once the blue and red
		// chances sum to 1 or more, yellow cannot occur.
		float random = UnityEngine.Random.Range (0f, 1f);
		if (random < BlueChance) {
			return CoinController.CoinValue.Blue; 
		}

		random = random - BlueChance;
		if (random < RedChance) {
			return CoinController.CoinValue.Red; 
		}


		return CoinController.CoinValue.Yellow;

	}


	
}
