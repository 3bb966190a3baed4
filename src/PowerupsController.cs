/*
 * Decides when and where powerups appear on the generated road, and recycles their objects through
 * three pools. It listens for road cells being created and released and for the end of a run. A
 * spawn is requested either by a per-cell chance from the current stage info or by a timer every
 * attachSec seconds during play. The request is held in one pending flag per queue (main and two T
 * branches) until a cell that can take a powerup arrives. Placement fetches a pooled instance and
 * stacks up to three on a cell, and collections are forwarded to PowerupEvent listeners.
 */
using UnityEngine;
using System;

[Serializable]
public class PowerupsControllerConfig
{
    public float heightOffset;
    /// <summary>
    /// Prefix joined with "Boost", "Invisibility" or "Magnet" to form the Resources paths loaded in
    /// createPools.
    /// </summary>
    public string powerupsResName = "Powerups/";

    /// <summary>
    /// Number of instances in each type's pool; once all of them sit on cells, fetch returns null
    /// and no powerup of that type is placed.
    /// </summary>
    public int poolInstanceCount = 3;
    public int attachPerMeter = 400;
    public float attachChance = 1f;
    
    public int attachPerTile = 27;
    public float attachSec = 20f;                            // seconds to attach              
}

public class PowerupsController : MonoBehaviour
{
    public static PowerupEventHandler PowerupEvent;

    /// <summary>
    /// Set in Awake, so GetInstance returns null before any Awake has run.
    /// </summary>
    private static PowerupsController _instance;
    public PowerupsControllerConfig _config;

    private StaticModel_Pool _bst_pool;
    private StaticModel_Pool _inv_pool;
    private StaticModel_Pool _mgt_pool;

    public bool initialized;

    /// <summary>
    /// Pending request for each queue: _pendingSpawn belongs to Main and is also what the T_1 and
    /// T_2 flags are copied from.
    /// </summary>
    bool _pendingSpawn;
    bool _pendingSpawnT1;
    bool _pendingSpawnT2;

    float _spawnTimer;

    private float _powerupAppearChance = 0.1f;

    public float PowerupAppearChance
    {
        get { return _powerupAppearChance; }
        set { _powerupAppearChance = value; }
    }

    /// <summary>
    /// NONE is returned when the random roll misses every chance; Stamina has no pool, so getPool
    /// returns null for it.
    /// </summary>
    public enum PowerupType : int { Boost, Invisible, Magnet, NONE, Stamina };

    public static PowerupsController GetInstance()
    {
        return _instance;
    }


    /// <summary>
    /// Listeners are attached here, but pools are built only in Start, so a cell created in between
    /// gets a null pool from fetch and no powerup.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        addListeners();
        Reset();
    }


    private void OnDestroy()
    {
        removeListeners();
    }


    private void addListeners()
    {
        GameController.OnEndRun += Reset;
        RoadController.OnCellCreated += onCellCreated;
        RoadController.OnBeginCellRelease += onBeginCellRelease;
    }


    private void removeListeners()
    {
        GameController.OnEndRun -= Reset;
        RoadController.OnCellCreated -= onCellCreated;
        RoadController.OnBeginCellRelease -= onBeginCellRelease;
    }


    /// <summary>
    /// Runs on Awake and at the end of each run, so a pending request or a partly run timer never
    /// carries over into the next run.
    /// </summary>
    private void Reset()
    {
        _pendingSpawn = false;
        _pendingSpawnT1 = false;
        _pendingSpawnT2 = false;
        _spawnTimer = 0.0f;
    }


    private void onCellCreated(RoadCell cell, int num, CellQueue queue, CellQueueType queueType)
    {
        if (GameController.GetInstance().mode == GameMode.Tutorial)
            return;

        // Unity's float Random.Range includes both ends, and the test uses <=, so a chance of 0.25
        // requests a spawn for rolls from 0 to 0.25.
        if (UnityEngine.Random.Range(0.0f, 1.0f) <= ValrelioStageInfoController.GetInstance().getCurValrelioStageInfo().mPowerCreatedChance)
        {
            _pendingSpawn = true;
        }


        if (_pendingSpawn || _pendingSpawnT1 || _pendingSpawnT2)
        {
            // A pending main request is spread to the branches: a T_1 cell copies it while keeping
            // main set, then a T_2 cell copies it and clears main. In this way one request made
            // before a fork reaches both branches.
            if (queueType == CellQueueType.T_1 && _pendingSpawn)
            {
                _pendingSpawnT1 = true;
            }
            if (queueType == CellQueueType.T_2 && _pendingSpawn)
            {
                _pendingSpawnT2 = true;
                _pendingSpawn = false;
            }
            // A Main cell arriving while a branch request is still open turns it back into a
            // single main request.
            if (queueType == CellQueueType.Main)
            {
                if (_pendingSpawnT1 || _pendingSpawnT2)
                {
                    _pendingSpawn = true;

                    _pendingSpawnT1 = false;
                    _pendingSpawnT2 = false;
                }
            }
            // From here on, only the flag of this cell's own queue matters; other queues keep
            // their requests.
            if ((queueType == CellQueueType.T_1) && _pendingSpawnT1 == false)
            {
                return;
            }
            if ((queueType == CellQueueType.T_2) && _pendingSpawnT2 == false)
            {
                return;
            }
            if ((queueType == CellQueueType.Main) && _pendingSpawn == false)
            {
                return;
            }

            // The request is cleared before the checks. Each deferring check below sets it again,
            // so it moves on to the next cell of the same queue.
            switch (queueType)
            {
                case CellQueueType.Main:
                    _pendingSpawn = false;
                    break;
                case CellQueueType.T_1:
                    _pendingSpawnT1 = false;
                    break;
                case CellQueueType.T_2:
                    _pendingSpawnT2 = false;
                    break;
            }

            PlayerController player = GameController.GetInstance().getCurrentPlayer();
            if (player != null)
            {
                // Here the request is dropped rather than deferred: the flag stays cleared while
                // any powerup effect is active.
                if (player.isBoosting || player.isInvisible || player.magnetActive)
                {
                    return;
                }
            }

            // Cells where coins are being placed pass the request on to the next cell.
            if (CoinsController.GetInstance().isPlacingCoins(cell))
            {
                switch (queueType)
                {
                    case CellQueueType.Main:
                        _pendingSpawn = true;
                        break;
                    case CellQueueType.T_1:
                        _pendingSpawnT1 = true;
                        break;
                    case CellQueueType.T_2:
                        _pendingSpawnT2 = true;
                        break;
                }
                return;
            }

            // If the queue's last created cell is an L or T tile, the request is also deferred.
            RoadCell lastCell = queue._lastCreatedCell;
            if (((lastCell != null) && ((lastCell.type == RoadCell.CellType.L_Tile) || (lastCell.type == RoadCell.CellType.T_Tile))))
            {
                switch (queueType)
                {
                    case CellQueueType.Main:
                        _pendingSpawn = true;
                        break;
                    case CellQueueType.T_1:
                        _pendingSpawnT1 = true;
                        break;
                    case CellQueueType.T_2:
                        _pendingSpawnT2 = true;
                        break;
                }
                return;
            }

            // Only the straight I-tile variants listed in canPlacePowerup accept a powerup; any
            // other type defers the request.
            if (canPlacePowerup(cell.type) == false)
            {
                switch (queueType)
                {
                    case CellQueueType.Main:
                        _pendingSpawn = true;
                        break;
                    case CellQueueType.T_1:
                        _pendingSpawnT1 = true;
                        break;
                    case CellQueueType.T_2:
                        _pendingSpawnT2 = true;
                        break;
                }
                return;
            }
            switch (queueType)
            {
                case CellQueueType.Main:
                    _pendingSpawn = false;
                    break;
                case CellQueueType.T_1:
                    _pendingSpawnT1 = false;
                    break;
                case CellQueueType.T_2:
                    _pendingSpawnT2 = false;
                    break;
            }

            // The request is used up even when the roll returns NONE.
            PowerupType type = getRandPowerupType();
            if (type != PowerupType.NONE)
            {
                attachPowerupToCell(cell, type);
            }
        }
    }


    /// <summary>
    /// Each powerup on a released cell goes back to its pool by matching the pooled instance to the
    /// GameObject stored on the cell. A type with no pool ends the whole loop, so any later
    /// powerups on that cell are not released.
    /// </summary>
    private void onBeginCellRelease(RoadCell cell)
    {
        for (int i = 0; i < cell.powerups.Count; i++)
        {
            StaticModel_Pool pool = getPool(cell.powerups[i].GetComponent<PowerupController>().powerupType);
            if (pool == null)
            {
                return;
            }

            // Find returns null when no item of that pool matches, and release ignores null.
            IPoolItem item = pool.items.Find(delegate (IPoolItem p) { return p.prefabInstance == cell.powerups[i]; });
            pool.release(item);

        }
    }


    // Use this for initialization
    private void Start()
    {
        if (!initialized)
        {
            initialized = true;
        }
        createPools();
    }


    // Update is called once per frame
    private void Update()
    {
        // The timer only advances while playing. With attachSec 20 and deltaTime 0.02, a main
        // request is raised every 1000 frames.
        if (GameController.GetCurrentGameState() == GameController.gameState.playing)
        {
            _spawnTimer += Time.deltaTime;

            if (_spawnTimer >= _config.attachSec)
            {
                _pendingSpawn = true;
                _spawnTimer = 0.0f;
            }
        }
    }


    /// <summary>
    /// Places a powerup without checking the cell type; onCellCreated has already filtered cells
    /// through canPlacePowerup.
    /// </summary>
    public void attachPowerupToCell(RoadCell cell, PowerupType pT)
    {
        if (pT == PowerupType.Boost && GameController.GetInstance().getCurrentPlayer() != null && GameController.GetInstance().getCurrentPlayer().isBoosting)
        {
            // Cannot spawn more boost whilst currently boosting
            return;
        }

        if (pT == PowerupType.Invisible && GameController.GetInstance().getCurrentPlayer() != null && GameController.GetInstance().getCurrentPlayer().isInvisible)
        {
            // Cannot spawn more invisibility whilst already invisible
            return;
        }

        if (pT == PowerupType.Magnet && GameController.GetInstance().getCurrentPlayer() != null && GameController.GetInstance().getCurrentPlayer().magnetActive)
        {
            // Cannot spawn more magnets whilst a magnet is active
            return;
        }

        // No more than three powerups are stacked on one cell.
        if (cell.powerups.Count >= 3)
        {
            return;
        }

        StaticModel_PoolItem powerup = fetch(pT);

        if (powerup == null)
        {
            return;
        }

        powerup.SetRenderers(powerup.prefabInstance, true);

        cell.powerups.Add(powerup.prefabInstance);
        // Height is mesh position + 0.8 + playerJumpHeight + heightOffset: a jump height of 1.5
        // with offset 0 puts the pickup 2.3 above the mesh.
        powerup.prefabInstance.transform.position = cell.mesh.transform.position + (Vector3.up * (0.8f + GlobalSettings.GetInstance().playerJumpHeight + _config.heightOffset));
        powerup.prefabInstance.transform.rotation = RoadCell.GetMeshOrientation(cell.direction, cell.type, cell.roadThemeSubSet);

        // The count here includes the new item: the first stays centred, the second moves 0.5 left
        // and the third 0.5 right. Translate works in local space, so these offsets follow the
        // rotation set just before.
        if (cell.powerups.Count == 2)
        {
            powerup.prefabInstance.transform.Translate(Vector3.left * 0.5f);
        }
        else if (cell.powerups.Count == 3)
        {
            powerup.prefabInstance.transform.Translate(Vector3.right * 0.5f);
        }

        // init runs after positioning, so the rest height and any flight-mode snap use the placed
        // position.
        powerup.prefabInstance.GetComponent<PowerupController>().init();
    }


    public void powerupCollected(PowerupType pT, Vector3 worldPos)
    {
        // Checked for null because the delegate has no target until something subscribes.
        if (PowerupEvent != null)
        {
            PowerupEvent(pT, worldPos);
        }
    }


    private void wakeMaterials(GameObject obj)
    {
        if (obj.GetComponent<Renderer>() != null)
        {
            Material[] mats = obj.GetComponent<Renderer>().sharedMaterials;
            foreach (Material mat in mats)
            {
                if (mat.mainTexture != null)
                {
                    Texture tex = mat.mainTexture;
                    if (tex.name == string.Empty)
                    {
                    }
                }
            }
        }

        foreach (Transform child in obj.transform)
        {
            wakeMaterials(child.gameObject);
        }
    }


    private void createPools()
    {
        _bst_pool = new StaticModel_Pool();
        _bst_pool.initialise(_config.poolInstanceCount, Resources.Load(_config.powerupsResName + "Boost") as GameObject);

        _inv_pool = new StaticModel_Pool();
        _inv_pool.initialise(_config.poolInstanceCount, Resources.Load(_config.powerupsResName + "Invisibility") as GameObject);

        _mgt_pool = new StaticModel_Pool();
        _mgt_pool.initialise(_config.poolInstanceCount, Resources.Load(_config.powerupsResName + "Magnet") as GameObject);
    }


    /// <summary>
    /// NONE and Stamina fall through to null; callers treat null as no pool.
    /// </summary>
    private StaticModel_Pool getPool(PowerupType powerupType)
    {
        switch (powerupType)
        {
            case PowerupType.Boost:
                return _bst_pool;
            case PowerupType.Invisible:
                return _inv_pool;
            case PowerupType.Magnet:
                return _mgt_pool;
            default:
                return null;
        }
    }


    private StaticModel_PoolItem fetch(PowerupType powerupType)
    {
        StaticModel_Pool pool = getPool(powerupType);

        if (pool == null)
        {
            return null;
        }

        // The cast holds because StaticModel_Pool fills its list only with StaticModel_PoolItem
        // instances.
        StaticModel_PoolItem item = (StaticModel_PoolItem)pool.fetch();

        return item;
    }


    public static bool canPlacePowerup(RoadCell.CellType type)
    {
        switch (type)
        {
            case RoadCell.CellType.I_Tile:
            case RoadCell.CellType.I_Tile_Jump:
            case RoadCell.CellType.I_Tile_Switch:
            case RoadCell.CellType.I_Tile_JumpDuck:
            case RoadCell.CellType.I_Tile_Broken:
            case RoadCell.CellType.I_Tile_Half_L:
            case RoadCell.CellType.I_Tile_Half_R:
            case RoadCell.CellType.I_Tile_Half_Front_L:
            case RoadCell.CellType.I_Tile_Half_Rear_R:
            case RoadCell.CellType.I_Tile_Half_Rear_L:
            case RoadCell.CellType.I_Tile_Half_Front_R:
            case RoadCell.CellType.I_Tile_Half_Both_L:
            case RoadCell.CellType.I_Tile_Half_Both_R:
            case RoadCell.CellType.I_Tile_Half_Wide_L:
            case RoadCell.CellType.I_Tile_Half_Wide_R:
            case RoadCell.CellType.I_Tile_Half_Mid_L:
            case RoadCell.CellType.I_Tile_Half_Mid_R:
            case RoadCell.CellType.I_Tile_Side_L:
            case RoadCell.CellType.I_Tile_Side_R:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// obtain power up type randomly
    /// </summary>
    /// <returns></returns>
    private PowerupType getRandPowerupType()
    {
        float powerBstCreatedChance = ValrelioStageInfoController.GetInstance().getCurValrelioStageInfo().mPowerBstCreatedChance;
        float powerMgtCreatedChance = ValrelioStageInfoController.GetInstance().getCurValrelioStageInfo().mPowerMgtCreatedChance;
        float powerInvCreatedChance = ValrelioStageInfoController.GetInstance().getCurValrelioStageInfo().mPowerInvCreatedChance;

        // One roll is tested against bands laid end to end. With boost 0.1, magnet 0.2 and
        // invisible 0.1, a roll of 0.25 misses boost, drops to 0.15 and lands in Magnet. Any roll
        // above 0.4 gives NONE.
        float rand = UnityEngine.Random.Range(0.0f, 1.0f);
        PowerupType type = PowerupType.NONE;
        if (rand <= powerBstCreatedChance)
        {
            type = PowerupType.Boost;
        }
        rand -= powerBstCreatedChance;
        if (type == PowerupType.NONE && rand <= powerMgtCreatedChance)
        {
            type = PowerupType.Magnet;
        }
        rand -= powerMgtCreatedChance;
        if (type == PowerupType.NONE && rand <= powerInvCreatedChance)
        {
            type = PowerupType.Invisible;
        }

        return type;
    }

    public delegate void PowerupEventHandler(PowerupType powerupType, Vector3 worldPos);
}
