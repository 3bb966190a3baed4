/*
 * Builds, recycles and walks a chain of road cells for a running track, taking each tile mesh from
 * a per-type object pool loaded from the current theme's resource folder. Cells are made in one of
 * three CellQueues: normally the main queue, or both branch queues at once after a T tile. Each
 * queue first uses its list of RoadCreationQueueItems and otherwise the stage's road index list.
 * advance() drives each step: it releases visited cells, makes the next cell or cells, moves the
 * current cell on, merges the chosen branch back into the main queue after a T tile, and runs the
 * tunnel theme switch. init_async must finish before advance is called, because it builds the
 * pools and makes the first cells; cleanup releases every cell and destroys the pools.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoadController : MonoBehaviour
{
    /// <summary>
    /// Slot count passed to the main queue's init in Awake; the branch queues get 15 slots each.
    /// </summary>
    const int _MAXCELLS = 30;

    /// <summary>
    /// Raised by createCell after a cell is initialised but before the queue's meter and
    /// last-created cell are updated. The arguments are the cell, the running created-cell count,
    /// its queue and its queue type.
    /// </summary>
    public static Action<RoadCell, int, CellQueue, CellQueueType>
        OnCellCreated;

    /// <summary>
    /// Raised at the end of advance with the new current cell.
    /// </summary>
    public static Action<RoadCell> OnCellAdvanced;

    /// <summary>
    /// Raised by releaseCell before the cell's mesh goes back to its pool and the cell is reset, so
    /// listeners still see the cell's data.
    /// </summary>
    public static Action<RoadCell> OnBeginCellRelease;

    /// <summary>
    /// Raised in advance, while a theme switch is pending, when the current cell becomes a tunnel
    /// entrance; passes the pending theme name.
    /// </summary>
    public static Action<string> OnBeginThemeLoad;

    /// <summary>
    /// Raised when the current cell reaches an after-interior tunnel cell once the switch is
    /// committed. By then the floor material has already changed.
    /// </summary>
    public static Action<string> OnEnteredNewTheme;

    /// <summary>
    /// Raised on every tunnel exit cell, not only after a theme switch, with the current theme
    /// name.
    /// </summary>
    public static Action<string> OnExitedTunnel;
    /// <summary>
    /// Raised once init_async has built the pools, made the first cells and set inited.
    /// </summary>
    public static Action OnInited;

    // singleton (ish)
    static RoadController _instance = null;

    /// <summary>
    /// Returns the instance that Awake records, so callers depend on Awake having run first.
    /// </summary>
    public static RoadController GetInstance()
    {
        if (_instance == null)
            _instance = new RoadController();

        return _instance;
    }

    /// <summary>
    /// Supplies the counts and flags read throughout: pool sizes, starting tile counts, tunnel
    /// length, minimum tiles per corner, the release threshold and the resource path.
    /// </summary>
    public RoadControllerConfig _config;

    // ------------------------------------------------------------------------
    CellQueue _mainQueue;
    /// <summary>
    /// Branch queues used while in T-tile mode, one per arm of the T. When a T tile is made, both
    /// are seeded from the queue that made it.
    /// </summary>
    CellQueue _TQueue_1 = null;
    CellQueue _TQueue_2 = null;
    public CellQueue MainQueue { get { return _mainQueue; } }
    public CellQueue T1Queue { get { return _TQueue_1; } }
    public CellQueue T2Queue { get { return _TQueue_2; } }

    /// <summary>
    /// Set when a T tile is made and cleared in advance once the current cell steps off the T tile.
    /// It decides whether generation and addToCurrentCreationQueue use the main queue or both
    /// branch queues.
    /// </summary>
    bool isInTTileMode = false;

    public bool IsInTTileMode
    {
        get
        {
            return this.isInTTileMode;
        }
    }

    RoadCell _currentCell;

    /// <summary>
    /// Theme switch runs in two stages. _pendingSwitchTheme waits for the tunnel cells that start
    /// the switch; _pendingSwitchTheme_Interior_before then waits for the after-interior cell,
    /// where the before-interior pool is rebuilt.
    /// </summary>
    bool _pendingSwitchTheme = false;
    bool _pendingSwitchTheme_Interior_before = false;
    string _pendingThemeName;
    string _currentThemeName;
    string _startThemeName = String.Empty;

    /// <summary>
    /// Counts generation steps and is passed to each cell as its number. init_async starts it at
    /// -1, so the opening cell is numbered -1 and the next cell 0.
    /// </summary>
    int _createdCellLength = 0;
    /// <summary>
    /// Position in the stage's road index list. It wraps to 0 when it reaches the list length, and
    /// all queues share it.
    /// </summary>
    int mRoadIndexCount = 0;

    // ------------------------------------------------------------------------

    public RoadTheme[] roadThemes;
    /// <summary>
    /// Set true at the end of init_async and false in cleanup.
    /// </summary>
    public bool inited = false;

    /// <summary>
    /// Moved under the current cell on every advance; its material is swapped when a new theme is
    /// entered.
    /// </summary>
    public GameObject floor;

    // ------------------------------------------------------------------------
    // pools
    StaticModel_Pool _tile_opening;
    StaticModel_Pool _tilesSwitch;
    /// <summary>
    /// The after-interior pool is rebuilt with the other theme pools. The before-interior pool is
    /// built separately, so it can be swapped at a different point in the tunnel.
    /// </summary>
    StaticModel_Pool _tilesTunnel_Interior_after;
    StaticModel_Pool _tilesTunnel_Interior_before;
    /// <summary>
    /// Straight-tile pools indexed like randZf, one per z-scale. initCutMesh cuts each pool's
    /// meshes to its scale.
    /// </summary>
    StaticModel_Pool[] _tilesA_I;
    StaticModel_Pool _tilesA_I_Half;
    StaticModel_Pool _tilesA_I_Half_Front;
    StaticModel_Pool _tilesA_I_Half_Rear;
    StaticModel_Pool _tilesA_I_Half_Both;
    StaticModel_Pool _tilesA_I_Half_Wide;
    StaticModel_Pool _tilesA_I_Broken;
    StaticModel_Pool _tilesA_I_Jump;
    StaticModel_Pool _tilesA_I_JumpDuck;
    StaticModel_Pool _tilesA_I_Duck;
    StaticModel_Pool _tilesA_L;
    StaticModel_Pool _tilesA_T;
    StaticModel_Pool _tilesA_I_Half_Mid;
    StaticModel_Pool _tilesA_I_Side;

    // ------------------------------------------------------------------------

    public RoadCell getCurrentCell()
    {
        return _currentCell;
    }

    /// <summary>
    /// Linear search by themeName; returns null when no theme matches.
    /// </summary>
    public RoadTheme getRoadTheme(string name)
    {
        for (int n = 0; n < roadThemes.Length; n++)
            if (roadThemes[n].themeName == name)
                return roadThemes[n];

        return null;
    }

    // ------------------------------------------------------------------------

    void Update()
    {
    }

    /// <summary>
    /// Records the instance and allocates the three queues before any init_async call: the main
    /// queue gets _MAXCELLS slots, each branch 15.
    /// </summary>
    void Awake()
    {
        _instance = this;

        _mainQueue = new CellQueue();
        _mainQueue.init(_MAXCELLS);

        _TQueue_1 = new CellQueue();
        _TQueue_1.init(15);

        _TQueue_2 = new CellQueue();
        _TQueue_2.init(15);
    }

    /// <summary>
    /// Real time of the latest generation step.
    /// </summary>
    float d_lastGen = 0;

    /// <summary>
    /// Makes one step of road. In T-tile mode it makes one cell on each branch, T_1 first and then
    /// T_2; otherwise it makes one cell on the main queue. The counter rises once per step, so both
    /// branch cells get the same number.
    /// </summary>
    void generateNewCell()
    {
        d_lastGen = Time.realtimeSinceStartup;
        if (isInTTileMode)
        {
            generateNewCell(CellQueueType.T_1);
            generateNewCell(CellQueueType.T_2);
        }
        else
        {
            generateNewCell(CellQueueType.Main);
        }
        _createdCellLength++;
    }

    /// <summary>
    /// Z-scales available to straight tiles. getPool maps a scale to its index here, and one
    /// straight-tile pool is built per entry. With the single entry 1.0, every straight tile uses
    /// scale 1.
    /// </summary>
    float[] randZf = new float[] { 1.0f };

    /// <summary>
    /// Counts how often getRandZScale picks each index.
    /// </summary>
    public int[] times = new int[8];

    /// <summary>
    /// Chooses the type and z-scale of one cell for the given queue, makes the cell, then updates
    /// the queue's bookkeeping. The type comes from the head of the queue's creation list if there
    /// is one, else a straight tile in tutorial mode, else the stage's road index list.
    /// </summary>
    void generateNewCell(CellQueueType type)
    {
        // Any other queue type falls back to the main queue.
        CellQueue queue = _mainQueue;
        if (type == CellQueueType.Main)
        {
            queue = _mainQueue;
        }
        else if (type == CellQueueType.T_1)
        {
            queue = _TQueue_1;
        }
        else if (type == CellQueueType.T_2)
        {
            queue = _TQueue_2;
        }

        float zScale = 1.0f;
        RoadCell.CellType nextCellType = RoadCell.CellType.I_Tile;
        // Records whether the type came from the creation list. The half-tile doubling below uses
        // this, so the copy it inserts is not doubled again.
        bool fromQueue = queue._creationQueue.Count > 0;
        if (queue._creationQueue.Count > 0)
        {
            nextCellType = queue._creationQueue[0].type;

            // Each list item gives `quantity` cells and is removed when its count reaches 0. For
            // example, an item with quantity 3 gives three cells of its type over three calls and
            // is removed on the third.
            queue._creationQueue[0].quantity--;
            //random z-scale
            if (nextCellType == RoadCell.CellType.I_Tile &&
                queue._creationQueue[0].enableZScale)
            {
                zScale = getRandZScale();
            }
            if (queue._creationQueue[0].quantity <= 0)
            {
                queue._creationQueue.RemoveAt(0);
            }
        }
        else if (GameController.GetInstance().mode == GameMode.Tutorial)
        {
            nextCellType = RoadCell.CellType.I_Tile;
        }
        else
        {
            nextCellType = getRandomCellType(queue);
            //random z-scale
            if (nextCellType == RoadCell.CellType.I_Tile)
            {
                zScale = getRandZScale();
            }
        }
        // Forces scale 1 for the first cells. The counter starts at -1, so the cells counted -1
        // through 3, the first five, keep scale 1.
        if (_createdCellLength < 4)
        {
            zScale = 1.0f;
        }
        // The first cell of an empty queue faces north. Otherwise the direction follows from the
        // last cell, and the flag is true only for T_1, which picks the arm of a T that T_1
        // follows.
        RoadCell.cellDirection nextCellDir
            = (queue._lastCreatedCell == null
               ? RoadCell.cellDirection.north
               : getDirectionAfter(queue, nextCellType, type == CellQueueType.T_1));

        createCell(nextCellType, nextCellDir, queue, type, zScale);

        // Making a T tile seeds both branch queues from this queue: same last cell, subset, corner
        // count, meter and remaining creation list. Each arm therefore carries on from the T.
        if (nextCellType == RoadCell.CellType.T_Tile)
        {
            isInTTileMode = true;

            _TQueue_1._lastCreatedCell = queue._lastCreatedCell;
            _TQueue_2._lastCreatedCell = queue._lastCreatedCell;
            // Updated the queue's current subset to the main queue's current subset
            _TQueue_1._currentSubset = queue._currentSubset;
            _TQueue_2._currentSubset = queue._currentSubset;
            _TQueue_1._createdCellsSinceLastCorner
                = queue._createdCellsSinceLastCorner;
            _TQueue_2._createdCellsSinceLastCorner
                = queue._createdCellsSinceLastCorner;

            // Copy the remaining cell creation queue to the T1/T2 creation queues
            _TQueue_1._creationQueue.Clear();
            _TQueue_2._creationQueue.Clear();
            _TQueue_1.currentMeter = queue.currentMeter;
            _TQueue_2.currentMeter = queue.currentMeter;
            // The two branch lists receive the same item objects, so a decrement made while
            // generating one branch is also seen in the other branch's list.
            for (int n = 0; n < queue._creationQueue.Count; n++)
            {
                _TQueue_1._creationQueue.Add(queue._creationQueue[n]);
                _TQueue_2._creationQueue.Add(queue._creationQueue[n]);
            }

            // Each branch starts as if one L turn had already been taken, T_1 to the left and T_2
            // to the right. The turn forcing in getDirectionForL, which starts at a count of 2,
            // therefore comes one turn sooner than from a reset count.
            _TQueue_1.isLeftLastL = true;
            _TQueue_1.sameLCount = 1;
            _TQueue_2.isLeftLastL = false;
            _TQueue_2.sameLCount = 1;
        }

        // count tiles
        if (nextCellType != RoadCell.CellType.L_Tile)
            queue._createdCellsSinceLastCorner++;
        else {
            queue._createdCellsSinceLastCorner = 0;
        }

        // Half tile lengths should be doubled: a half tile of the level pattern is followed by one
        // more from the queue, which is not doubled again
        if (_config.doubleHalfTileLength 
            && !fromQueue
            && RoadCell.IsHalfType(nextCellType))
        {
            queue._creationQueue.Insert(0,
                                        new RoadCreationQueueItem(nextCellType, 1, true)
                                        );
        }
        else if (_config.alwaysITilesBetweenObstacles 
                 && RoadCell.IsObstacle(nextCellType))
        {
            queue._creationQueue.Insert(0,
                                        new RoadCreationQueueItem(RoadCell.CellType.I_Tile, 1, true)
                                        );
        }
    }

    /// <summary>
    /// Reads the next entry of the current stage's road index list and casts it to a cell type. The
    /// counter is shared, so in T mode the branches take alternate entries: with entries a, b, c,
    /// d, T_1 gets a and T_2 gets b, then c and d, then wrapping back to a.
    /// </summary>
    RoadCell.CellType getRandomCellType(CellQueue queue)
    {
        int result = 0;
        List<int> mRoadinfoList = ValrelioStageInfoController.GetInstance().getCurValrelioStageInfo().mRoadIndexList;
        result = mRoadinfoList[mRoadIndexCount % (mRoadinfoList.Count)];
        mRoadIndexCount++;
        mRoadIndexCount = mRoadIndexCount >= mRoadinfoList.Count ? 0 : mRoadIndexCount;
        return (RoadCell.CellType)result;
    }

    /// <summary>
    /// A type may be placed only if all of these hold: its pool has a free tile, the queue has a
    /// free RoadCell, an L or T has at least minTilesPerL cells since the last corner, and no new T
    /// is started while already in T mode.
    /// </summary>
    bool canCreateCell(RoadCell.CellType cellType, CellQueue queue, float zScale)
    {
        // check we can fetch tile
        if (!canFetchTile(cellType, queue, zScale))
        {
            return false;
        }
        // check we have a road cell
        if (queue._roadCells.Find(obj => !obj.inUse) == null)
        {
            return false;
        }

        // if type is corner or an L/T make sure we have enough I tiles
        if (cellType == RoadCell.CellType.L_Tile
            || cellType == RoadCell.CellType.T_Tile)
        {
            if (queue._createdCellsSinceLastCorner < _config.minTilesPerL)
                return false;
        }

        // don't create another T if in mid-T-section
        if (cellType == RoadCell.CellType.T_Tile
            && isInTTileMode)
        {
            return false;
        }

        // if here, can create
        return true;
    }

    /// <summary>
    /// Takes a pooled mesh, picks a free RoadCell, places it relative to the queue's last cell and
    /// initialises it. It returns without making a cell if the queue has no free RoadCell.
    /// </summary>
    void createCell(RoadCell.CellType cellType, RoadCell.cellDirection cellDir,
                    CellQueue queue, CellQueueType queueType, float zScale = 1.0f)
    {
        // fetch this tile type
        StaticModel_PoolItem tile = fetchTile(cellType,
                                              queue._currentSubset, zScale);

        // ------------------------------------------------------------------------
        // create next cell
        RoadCell roadCell = null;

        // Straight tiles prefer a free straight cell whose zScale matches. If none matches, the
        // last free straight cell found is kept, and if there is none at all, any free cell is
        // used.
        if (cellType == RoadCell.CellType.I_Tile)
        {
            for (int n = 0; n < queue._roadCells.Count; n++)
            {
                if (!queue._roadCells[n].inUse
                    && queue._roadCells[n].type == RoadCell.CellType.I_Tile
                    )
                {
                    roadCell = queue._roadCells[n];
                    if (queue._roadCells[n].zScale == zScale)
                        break;
                }
            }
        }

        if (roadCell == null)
        {
            roadCell = queue._roadCells.Find(obj => !obj.inUse);
        }

        if (roadCell == null)
            return;

        // get position
        Vector3 relPos = Vector3.zero;
        // After a T tile the offset depends on the chosen arm's direction; otherwise it depends
        // only on the previous cell and the new scale. The first cell of an empty queue is placed
        // at a zero offset.
        if (queue._lastCreatedCell != null)
        {
            if (queue._lastCreatedCell.type == RoadCell.CellType.T_Tile)
            {
                relPos = RoadCell.GetRelativeMeshPositionT(
                    queue._lastCreatedCell,
                    cellDir,
                    zScale);

            }
            else
            {
                relPos = RoadCell.GetRelativeMeshPosition(
                    queue._lastCreatedCell,
                    zScale);
            }
        }

        // Non-straight tiles take the first free slot, which is how the opening tile lands in slot
        // 0 on a fresh start.
        roadCell.initialise(_createdCellLength, tile.prefabInstance, relPos,
                            cellDir, cellType, 
                            queue._currentSubset, 
                            queue._lastCreatedCell, 
                            queueType, zScale);

        // Distance this cell adds to the queue's meter: zScale times the global per-cell distance,
        // so at scale 1 it adds exactly roadDistancePerCell.
        float cellTravelDistance 
            = roadCell.zScale * GlobalSettings.GetInstance().roadDistancePerCell;

        if (OnCellCreated != null)
        {
            OnCellCreated(roadCell, _createdCellLength, queue, queueType);
        }

        // Updated after the event, so listeners still see the meter and last cell from before this
        // cell.
        queue.currentMeter += cellTravelDistance;
        queue._lastCreatedCell = roadCell;
    }
    

    /// <summary>
    /// Maps a straight heading to the T form of that heading; any other value gives north_T.
    /// </summary>
    RoadCell.cellDirection getDirectionForT(RoadCell.cellDirection lastResultDirection)
    {
        RoadCell.cellDirection result = RoadCell.cellDirection.north_T;
        if (lastResultDirection == RoadCell.cellDirection.north)
            result = RoadCell.cellDirection.north_T;
        if (lastResultDirection == RoadCell.cellDirection.east)
            result = RoadCell.cellDirection.east_T;
        if (lastResultDirection == RoadCell.cellDirection.south)
            result = RoadCell.cellDirection.south_T;
        if (lastResultDirection == RoadCell.cellDirection.west)
            result = RoadCell.cellDirection.west_T;
        return result;
    }

    /// <summary>
    /// Picks a left or right turn for an L tile and returns the combined incoming-then-outgoing
    /// direction. In the first tutorial phase the turn is always left.
    /// </summary>
    RoadCell.cellDirection getDirectionForL(RoadCell.cellDirection lastResultDirection, CellQueue queue)
    {
        // Drawn every call, but used only when no side is forced.
        float rnd = UnityEngine.Random.Range(0f, 1f);
        RoadCell.cellDirection result = RoadCell.cellDirection.north;
        bool isForceLeft = false;
        bool isLeft = false;

        if ((GameController.GetInstance().mode == GameMode.Tutorial)
            && (0 == TutorialController.Instance.phaseProgress))
        {
            isForceLeft = true;
            isLeft = true;
        }
        else
        {
            // The count resets to 0 on a change of side and rises on each repeat. Starting from a
            // right turn, three lefts give counts 0, 1 and 2, so the fourth L is forced to the
            // right.
            if (!queue.isLeftLastL && queue.sameLCount >= 2)
            {
                isForceLeft = true;
                isLeft = true;
            }
            else if (queue.isLeftLastL && queue.sameLCount >= 2)
            {
                isForceLeft = true;
                isLeft = false;
            }
        }

        if (!isForceLeft)
        {
            isLeft = rnd < 0.5f;
        }

        if (isLeft)
        {
            if (lastResultDirection == RoadCell.cellDirection.north)
                result = RoadCell.cellDirection.north_west;
            if (lastResultDirection == RoadCell.cellDirection.east)
                result = RoadCell.cellDirection.east_north;
            if (lastResultDirection == RoadCell.cellDirection.south)
                result = RoadCell.cellDirection.south_east;
            if (lastResultDirection == RoadCell.cellDirection.west)
                result = RoadCell.cellDirection.west_south;
        }
        else
        {
            if (lastResultDirection == RoadCell.cellDirection.north)
                result = RoadCell.cellDirection.north_east;
            if (lastResultDirection == RoadCell.cellDirection.east)
                result = RoadCell.cellDirection.east_south;
            if (lastResultDirection == RoadCell.cellDirection.south)
                result = RoadCell.cellDirection.south_west;
            if (lastResultDirection == RoadCell.cellDirection.west)
                result = RoadCell.cellDirection.west_north;
        }

        // update the L count
        if (isLeft)
        {
            if (queue.isLeftLastL)
                queue.sameLCount++;
            else
                queue.sameLCount = 0;
        }
        else
        {
            if (queue.isLeftLastL)
                queue.sameLCount = 0;
            else
                queue.sameLCount++;
        }

        queue.isLeftLastL = isLeft;

        return result;
    }

    /// <summary>
    /// Works out the next cell's heading from the last cell's direction through
    /// RoadCell.getResultDir. L and T tiles then get their turning or T form; every other type
    /// keeps that heading.
    /// </summary>
    RoadCell.cellDirection getDirectionAfter(CellQueue queue,
                                             RoadCell.CellType cellType, bool useD1)
    {
        RoadCell.cellDirection cellDir = queue._lastCreatedCell.direction;
        RoadCell.cellDirection resultDir
            = RoadCell.getResultDir(cellDir, useD1);
        RoadCell.cellDirection nextCellDir = RoadCell.cellDirection.invalid;

        if (cellType == RoadCell.CellType.L_Tile)
        {
            nextCellDir = getDirectionForL(resultDir, queue);
        }
        else if (cellType == RoadCell.CellType.T_Tile)
        {
            nextCellDir = getDirectionForT(resultDir);
        }
        else
        {
            nextCellDir = resultDir;
        }

        return nextCellDir;
    }

    // ------------------------------------------------------------------------

    public void addToCurrentCreationQueue(RoadCreationQueueItem item)
    {
        if (isInTTileMode)
        {
            _TQueue_1._creationQueue.Add(item);
            _TQueue_2._creationQueue.Add(item);
        }
        else
        {
            _mainQueue._creationQueue.Add(item);
        }
    }

    /// <summary>
    /// Inserts at the head, so this item is used next.
    /// </summary>
    void addToCurrentCreationQueueFirst(CellQueue queue, RoadCreationQueueItem item)
    {
        queue._creationQueue.Insert(0, item);
    }

    // ------------------------------------------------------------------------

    public void endSequence()
    {
        addToCurrentCreationQueue(
            new RoadCreationQueueItem(RoadCell.CellType.I_Tile_Tunnel_Entrance, 1)
        );

        addToCurrentCreationQueue(
            new RoadCreationQueueItem(RoadCell.CellType.I_Tile_TunnelInterior_before,
                                      _config.numITilesInteriorBefore)
        );
    }

    /// <summary>
    /// Called once per step, and _currentCell must already be set by init_async. Visited cells are
    /// released first, so their RoadCells are free for the cells made next. The next cell comes
    /// from getNext, using the progress direction at 0.75 together with pendingDir.
    /// </summary>
    public void advance(RoadCell.cellDirection pendingDir = RoadCell.cellDirection.invalid)
    {
        GetInstance().releaseVisitedCells();
        GetInstance().generateNewCell();

        if (_currentCell != null)
        {
            _currentCell.visited = true;
            _currentCell.current = false;
        }

        // advance
        RoadCell.CellType prevCellType = _currentCell.type;
        _currentCell 
            = _currentCell.getNext(
                _currentCell._getCellProgressDirection(0.75f, pendingDir));
        _currentCell.current = true;
        // On leaving a T tile, the branch the new cell belongs to becomes the main queue's state
        // and its creation list is copied over. The other branch's cells are then released, one
        // per frame.
        if (prevCellType == RoadCell.CellType.T_Tile)
        {
            isInTTileMode = false;
            CellQueueType TQueueType = _currentCell.queueType;
            CellQueue TQueue = _TQueue_1;
            if (TQueueType == CellQueueType.T_1)
            {
                TQueue = _TQueue_1;
            }
            else
            {
                TQueue = _TQueue_2;
            }
   
            _mainQueue._lastCreatedCell = TQueue._lastCreatedCell;
   
            _mainQueue._creationQueue.Clear();
            // Update the main queue's current subset to the T-Tile queue's current subset
            _mainQueue._currentSubset = TQueue._currentSubset;
            _mainQueue._createdCellsSinceLastCorner = TQueue._createdCellsSinceLastCorner;
            _mainQueue.currentMeter = TQueue.currentMeter;
            for (int n = 0; n < TQueue._creationQueue.Count; n++)
            {
                _mainQueue._creationQueue.Add(TQueue._creationQueue[n]);
            }
            if (TQueueType == CellQueueType.T_1)
            {
                // Started by name so releaseAllCells can stop it with StopCoroutine using the same
                // name.
                StartCoroutine("releaseAllCellsInQueueAsync", _TQueue_2);
            }
            else
            {
                StartCoroutine("releaseAllCellsInQueueAsync", _TQueue_1);
            }
        }

        floor.transform.position = _currentCell.position;

        // print some info
        Debug.DrawRay(_currentCell.position, Vector3.up, Color.red, 1.0f);

        // switch themes?
        if (_pendingSwitchTheme)
        {
            // start loading pool assets
            if (_currentCell.type == RoadCell.CellType.I_Tile_Tunnel_Entrance)
            {
                if (OnBeginThemeLoad != null)
                {
                    OnBeginThemeLoad(_pendingThemeName);
                }
            }

            if (_currentCell.type == RoadCell.CellType.I_Tile_TunnelInterior_before)
            {
                _pendingSwitchTheme = false;
                _currentThemeName = _pendingThemeName;
                StartCoroutine(recreatePoolsAsync(_currentThemeName));

                _pendingSwitchTheme_Interior_before = true;
            }
        }

        if (_pendingSwitchTheme_Interior_before)
        {
            if (_currentCell.type == RoadCell.CellType.I_Tile_TunnelInterior_after)
            {
                _pendingSwitchTheme_Interior_before = false;

                deletePool_interior_before();
                createPool_interior_before(_currentThemeName);

                // change floor texture
                floor.GetComponent<Renderer>().sharedMaterial
                    = getCurrentTheme().floorMaterial;

                if (OnEnteredNewTheme != null)
                {
                    OnEnteredNewTheme(_currentThemeName);
                }
            }
        }

        // Fires for any tunnel exit cell, not only one reached after a theme switch.
        if (_currentCell.type == RoadCell.CellType.I_Tile_Tunnel_Exit)
        {
            if (OnExitedTunnel != null)
            {
                OnExitedTunnel(_currentThemeName);
            }
        }

        // notify
        if (OnCellAdvanced != null)
        {
            OnCellAdvanced(_currentCell);
        }
    }

    // ------------------------------------------------------------------------

    public IEnumerator init_async(string name)
    {
        mRoadIndexCount = 0;
        _createdCellLength = -1;
        _currentThemeName = name;

        yield return StartCoroutine(createPoolsAsync(name));
        createPool_interior_before(name);

        _mainQueue.currentMeter = 0;
        _mainQueue._createdCellsSinceLastCorner = 0;
        _mainQueue._lastCreatedCell = null;
        _mainQueue._currentSubset = RoadThemeSubSet.A;
        _pendingSwitchTheme = false;
        _pendingSwitchTheme_Interior_before = false;
        isInTTileMode = false;

        _mainQueue._creationQueue.Add(
            new RoadCreationQueueItem(RoadCell.CellType.Opening_Tile, 1));
        _mainQueue._creationQueue.Add(
            new RoadCreationQueueItem(RoadCell.CellType.I_Tile, _config.initITileCount));

        if (GameController.GetInstance().mode == GameMode.Tutorial)
        {
            for (int n = 0; n < _config.initTileCount_tutorial; n++)
            {
                generateNewCell();
            }
        }
        else
        {
            for (int n = 0; n < _config.initTileCount; n++)
            {
                generateNewCell();
            }
        }

        // Slot 0 holds the first cell made when every slot was free, since createCell gives
        // non-straight tiles the first free slot.
        _currentCell = _mainQueue._roadCells[0];

        floor.SetActive(getCurrentTheme().showFloor);
        floor.transform.position = _currentCell.position;
        inited = true;

        if (OnInited != null)
        {
            OnInited();
        }
    }

    /// <summary>
    /// Restores the starting theme name, stops branch releases still running, releases every cell
    /// in all three queues, destroys the pools and clears the creation lists. init_async must run
    /// again before advance.
    /// </summary>
    public void cleanup()
    {
        _currentThemeName = _startThemeName;

        releaseAllCells();
        deletePools();

        _mainQueue._creationQueue.Clear();
        _TQueue_1._creationQueue.Clear();
        _TQueue_2._creationQueue.Clear();

        inited = false;
    }

    /// <summary>
    /// Loads each tile prefab from themeResPath plus the theme's meshPath plus a fixed file name,
    /// and fills one pool per prefab. It waits for the end of a frame between groups to spread the
    /// loading.
    /// </summary>
    IEnumerator createPoolsAsync(string name)
    {
        // pools
        RoadTheme t = getRoadTheme(name);
        string themeName = t.meshPath;

        _tile_opening = new StaticModel_Pool();
        _tile_opening.initialise(
            1,
            Resources.Load(
                _config.themeResPath + themeName + "/I-Tile_Opening") as GameObject
        );
        yield return new WaitForEndOfFrame();

        _tilesSwitch = new StaticModel_Pool();
        _tilesSwitch.initialise(
            _config.poolInstanceCount,
            Resources.Load(
                _config.themeResPath + themeName + "/I-Tile_Switch") as GameObject
        );
        yield return new WaitForEndOfFrame();

        _tilesTunnel_Interior_after = new StaticModel_Pool();
        _tilesTunnel_Interior_after.initialise(
            _config.poolInstanceCount_Interior,
            Resources.Load(
                _config.themeResPath + themeName + "/I-Tile_Tunnel_Interior") as GameObject
        );
        yield return new WaitForEndOfFrame();

        // Slots are created only for indices below randZf.Length, and getPool never returns an
        // index past those.
        _tilesA_I = new StaticModel_Pool[7];
        for (int i = 0; i < randZf.Length; i++)
        {
            _tilesA_I[i] = new StaticModel_Pool();
        }
        _tilesA_I_Half = new StaticModel_Pool();
        _tilesA_I_Half_Front = new StaticModel_Pool();
        _tilesA_I_Half_Rear = new StaticModel_Pool();
        _tilesA_I_Half_Both = new StaticModel_Pool();
        _tilesA_I_Half_Wide = new StaticModel_Pool();
        _tilesA_I_Broken = new StaticModel_Pool();
        _tilesA_I_Jump = new StaticModel_Pool();
        _tilesA_I_JumpDuck = new StaticModel_Pool();
        _tilesA_I_Duck = new StaticModel_Pool();
        _tilesA_L = new StaticModel_Pool();
        _tilesA_T = new StaticModel_Pool();
        _tilesA_I_Half_Mid = new StaticModel_Pool();
        _tilesA_I_Side = new StaticModel_Pool();
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < randZf.Length; i++) 
        {
            _tilesA_I[i].initialise(
                _config.poolInstanceCount_I,
                Resources.Load(
                    _config.themeResPath + themeName + "/I-Tile") as GameObject
            );
            // Cuts every mesh in this pool to the scale at slot i.
            initCutMesh(_tilesA_I[ i], i);
        }

        _tilesA_I_Broken.initialise(
            _config.poolInstanceCount,
            Resources.Load(
                _config.themeResPath + themeName + "/I-Tile_Broken") as GameObject
        );

        _tilesA_I_Duck.initialise(
            _config.poolInstanceCount,
            Resources.Load(
                _config.themeResPath + themeName + "/I-Tile_Duck") as GameObject
        );

        _tilesA_I_JumpDuck.initialise(
            _config.poolInstanceCount,
            Resources.Load(
                _config.themeResPath + themeName + "/I-Tile_Duck_Jump") as GameObject
        );

        _tilesA_I_Half.initialise(
            _config.poolInstanceCount,
            Resources.Load(
                _config.themeResPath + themeName + "/I-Tile_Half") as GameObject
        );
        _tilesA_I_Half_Front.initialise(
            _config.poolInstanceCount,
            Resources.Load(
                _config.themeResPath + themeName + "/I-Tile_Half_Front") as GameObject
        );
        _tilesA_I_Half_Rear.initialise(
            _config.poolInstanceCount,
            Resources.Load(
                _config.themeResPath + themeName + "/I-Tile_Half_Rear") as GameObject
        );
        _tilesA_I_Half_Both.initialise(
            _config.poolInstanceCount,
            Resources.Load(
                _config.themeResPath + themeName + "/I-Tile_Half_S") as GameObject
        );
        _tilesA_I_Half_Wide.initialise(
            _config.poolInstanceCount,
            Resources.Load(
                _config.themeResPath + themeName + "/I-Tile_Half_Wide") as GameObject
        );

        _tilesA_I_Jump.initialise(
            _config.poolInstanceCount,
            Resources.Load(
                _config.themeResPath + themeName + "/I-Tile_Jump") as GameObject
        );

        _tilesA_L.initialise(
            _config.poolInstanceCount,
            Resources.Load(
                _config.themeResPath + themeName + "/L-Tile") as GameObject
        );

        _tilesA_T.initialise(
            _config.poolInstanceCount,
            Resources.Load(
                _config.themeResPath + themeName + "/T-Tile") as GameObject
        );

        _tilesA_I_Half_Mid.initialise(
            _config.poolInstanceCount,
            Resources.Load(
                _config.themeResPath + themeName + "/I-Tile_Half_Mid") as GameObject
        );

        _tilesA_I_Side.initialise(_config.poolInstanceCount, 
            Resources.Load(_config.themeResPath + themeName + "/I-Tile_Side") as GameObject);
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Builds only the before-interior pool, sized with the straight-tile count. When the theme is
    /// not found it returns and leaves the field as it was.
    /// </summary>
    void createPool_interior_before(string name)
    {
        RoadTheme t = getRoadTheme(name);
        if (t == null)
        {
            return;
        }

        string themeName = t.meshPath;

        _tilesTunnel_Interior_before = new StaticModel_Pool();
        _tilesTunnel_Interior_before.initialise(
            _config.poolInstanceCount_I,
            Resources.Load(
                _config.themeResPath + themeName + "/I-Tile_Tunnel_Interior") as GameObject
        );
    }

    /// <summary>
    /// Destroys and nulls every theme pool in one frame, including the before-interior pool.
    /// </summary>
    void deletePools()
    {
        _tile_opening.destroy();
        _tile_opening = null;

        _tilesSwitch.destroy();
        _tilesSwitch = null;

        _tilesTunnel_Interior_after.destroy();
        _tilesTunnel_Interior_after = null;

        for (int i = 0; i < randZf.Length; i++)
        {
            _tilesA_I[i].destroy();
        }
        _tilesA_I_Half.destroy();
        _tilesA_I_Half_Front.destroy();
        _tilesA_I_Half_Rear.destroy();
        _tilesA_I_Half_Both.destroy();
        _tilesA_I_Half_Wide.destroy();
        _tilesA_I_Broken.destroy();
        _tilesA_I_Jump.destroy();
        _tilesA_I_JumpDuck.destroy();
        _tilesA_I_Duck.destroy();
        _tilesA_L.destroy();
        _tilesA_T.destroy();
        _tilesA_I_Half_Mid.destroy();
        _tilesA_I_Side.destroy();

        _tilesA_I = null;
        _tilesA_I_Half = null;
        _tilesA_I_Half_Front = null;
        _tilesA_I_Half_Rear = null;
        _tilesA_I_Half_Both = null;
        _tilesA_I_Half_Wide = null;
        _tilesA_I_Broken = null;
        _tilesA_I_Jump = null;
        _tilesA_I_JumpDuck = null;
        _tilesA_I_Duck = null;
        _tilesA_L = null;
        _tilesA_T = null;
        _tilesA_I_Half_Mid = null;
        _tilesA_I_Side = null;

        deletePool_interior_before();
    }

    /// <summary>
    /// Does the same as deletePools but spreads the work over frames. It leaves the before-interior
    /// pool, which advance replaces on its own.
    /// </summary>
    IEnumerator deletePoolsAsync()
    {
        _tile_opening.destroy();
        _tile_opening = null;
        yield return new WaitForEndOfFrame();

        _tilesSwitch.destroy();
        _tilesSwitch = null;
        yield return new WaitForEndOfFrame();

        _tilesTunnel_Interior_after.destroy();
        _tilesTunnel_Interior_after = null;
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < randZf.Length; i++)
        {
            _tilesA_I[i].destroy();
        }
        _tilesA_I_Half.destroy();
        _tilesA_I_Half_Front.destroy();
        _tilesA_I_Half_Rear.destroy();
        _tilesA_I_Half_Both.destroy();
        _tilesA_I_Half_Wide.destroy();
        _tilesA_I_Broken.destroy();
        _tilesA_I_Jump.destroy();
        _tilesA_I_JumpDuck.destroy();
        _tilesA_I_Duck.destroy();
        _tilesA_L.destroy();
        _tilesA_T.destroy();
        _tilesA_I_Half_Mid.destroy();
        _tilesA_I_Side.destroy();

        _tilesA_I = null;
        _tilesA_I_Half = null;
        _tilesA_I_Half_Front = null;
        _tilesA_I_Half_Rear = null;
        _tilesA_I_Half_Both = null;
        _tilesA_I_Half_Wide = null;
        _tilesA_I_Broken = null;
        _tilesA_I_Jump = null;
        _tilesA_I_JumpDuck = null;
        _tilesA_I_Duck = null;
        _tilesA_L = null;
        _tilesA_T = null;
        _tilesA_I_Half_Mid = null;
        _tilesA_I_Side = null;
        yield return new WaitForEndOfFrame();
    }

    void deletePool_interior_before()
    {
        _tilesTunnel_Interior_before.destroy();
        _tilesTunnel_Interior_before = null;
    }

    /// <summary>
    /// Waits for deletion to finish before creation starts, so the new pools are not destroyed by
    /// the deletion still running. Creation itself is not waited on, so the pools fill over the
    /// following frames.
    /// </summary>
    IEnumerator recreatePoolsAsync(string themeName)
    {
        yield return StartCoroutine(deletePoolsAsync());

        StartCoroutine("createPoolsAsync", themeName);
    }

    /// <summary>
    /// Maps a cell type, subset and scale to its pool. Left and right variants share one pool, and
    /// the tunnel entrance and exit reuse the opening pool. Only subset A has pools for the
    /// patterned types; any other subset or unlisted type gives null.
    /// </summary>
    StaticModel_Pool getPool(RoadCell.CellType cellType
                             , RoadThemeSubSet cellSubSet
                             , float zScale)
    {
        switch (cellType)
        {
            case RoadCell.CellType.Opening_Tile:
                return _tile_opening;

            case RoadCell.CellType.I_Tile_Switch:
                return _tilesSwitch;

            case RoadCell.CellType.I_Tile_Tunnel_Entrance:
            case RoadCell.CellType.I_Tile_Tunnel_Exit:
                return _tile_opening;

            case RoadCell.CellType.I_Tile_TunnelInterior_after:
                return _tilesTunnel_Interior_after;

            case RoadCell.CellType.I_Tile_TunnelInterior_before:
                return _tilesTunnel_Interior_before;

            case RoadCell.CellType.I_Tile:
                int index = 0;
                // A scale not found in randZf falls back to index 0.
                for (int i = 0; i < randZf.Length; i++)
                {
                    if (zScale == randZf[ i])
                    {
                        index = i;break;
                    }
                }
                if (cellSubSet == RoadThemeSubSet.A)
                {
                    return _tilesA_I[ index];
                }
                break;

            case RoadCell.CellType.I_Tile_Half_L:
                if (cellSubSet == RoadThemeSubSet.A)
                {
                    return _tilesA_I_Half;
                }
                break;

            case RoadCell.CellType.I_Tile_Half_R:
                if (cellSubSet == RoadThemeSubSet.A)
                {
                    return _tilesA_I_Half;
                }
                break;

            case RoadCell.CellType.I_Tile_Half_Front_L:
                if (cellSubSet == RoadThemeSubSet.A)
                {
                    return _tilesA_I_Half_Front;
                }
                break;

            case RoadCell.CellType.I_Tile_Half_Front_R:
                if (cellSubSet == RoadThemeSubSet.A)
                {
                    return _tilesA_I_Half_Front;
                }
                break;

            case RoadCell.CellType.I_Tile_Half_Rear_L:
                if (cellSubSet == RoadThemeSubSet.A)
                {
                    return _tilesA_I_Half_Rear;
                }
                break;

            case RoadCell.CellType.I_Tile_Half_Rear_R:
                if (cellSubSet == RoadThemeSubSet.A)
                {
                    return _tilesA_I_Half_Rear;
                }
                break;

            case RoadCell.CellType.I_Tile_Half_Both_L:
                if (cellSubSet == RoadThemeSubSet.A)
                {
                    return _tilesA_I_Half_Both;
                }
                break;

            case RoadCell.CellType.I_Tile_Half_Both_R:
                if (cellSubSet == RoadThemeSubSet.A)
                {
                    return _tilesA_I_Half_Both;
                }
                break;

            case RoadCell.CellType.I_Tile_Half_Wide_L:
                if (cellSubSet == RoadThemeSubSet.A)
                {
                    return _tilesA_I_Half_Wide;
                }
                break;

            case RoadCell.CellType.I_Tile_Half_Wide_R:
                if (cellSubSet == RoadThemeSubSet.A)
                {
                    return _tilesA_I_Half_Wide;
                }
                break;

            case RoadCell.CellType.I_Tile_Broken:
                if (cellSubSet == RoadThemeSubSet.A)
                {
                    return _tilesA_I_Broken;
                }
                break;

            case RoadCell.CellType.I_Tile_Jump:
                if (cellSubSet == RoadThemeSubSet.A)
                {
                    return _tilesA_I_Jump;
                }
                break;

            case RoadCell.CellType.I_Tile_JumpDuck:
                if (cellSubSet == RoadThemeSubSet.A)
                {
                    return _tilesA_I_JumpDuck;
                }
                break;

            case RoadCell.CellType.I_Tile_Duck:
                if (cellSubSet == RoadThemeSubSet.A)
                {
                    return _tilesA_I_Duck;
                }
                break;

            case RoadCell.CellType.L_Tile:
                if (cellSubSet == RoadThemeSubSet.A)
                {
                    return _tilesA_L;
                }
                break;

            case RoadCell.CellType.T_Tile:
                if (cellSubSet == RoadThemeSubSet.A)
                {
                    return _tilesA_T;
                }
                break;

            case RoadCell.CellType.I_Tile_Half_Mid_L:
                if (cellSubSet == RoadThemeSubSet.A)
                {
                    return _tilesA_I_Half_Mid;
                }
                break;

            case RoadCell.CellType.I_Tile_Half_Mid_R:
                if (cellSubSet == RoadThemeSubSet.A)
                {
                    return _tilesA_I_Half_Mid;
                }
                break;

            case RoadCell.CellType.I_Tile_Side_L:
                if (cellSubSet == RoadThemeSubSet.A)
                {
                    return _tilesA_I_Side;
                }
                break;

            case RoadCell.CellType.I_Tile_Side_R:
                if (cellSubSet == RoadThemeSubSet.A)
                {
                    return _tilesA_I_Side;
                }
                break;
        }
        return null;
    }

    /// <summary>
    /// Returns null when no pool exists for the type; otherwise it returns the pool's next item.
    /// </summary>
    public StaticModel_PoolItem fetchTile(RoadCell.CellType cellType
                                          , RoadThemeSubSet subset
                                          , float zScale)
    {
        StaticModel_Pool pool = getPool(cellType, subset, zScale);
        if (pool != null)
        {
            return (StaticModel_PoolItem)(pool.fetch());
        }
        return null;
    }

    /// <summary>
    /// Finds the pool item whose instance is the cell's mesh and returns it to the pool. The cell's
    /// type, subset and scale must still map to the pool its mesh came from.
    /// </summary>
    void releaseTile(RoadCell cell)
    {
        StaticModel_Pool pool
            = getPool(cell.type, cell.roadThemeSubSet, cell.zScale);
        IPoolItem itemToRelease
            = pool.items.Find(i => i.prefabInstance == cell.mesh);
        if (itemToRelease != null)
            pool.release(itemToRelease);
    }

    void releaseCell(RoadCell cell)
    {
        if (OnBeginCellRelease != null)
        {
            OnBeginCellRelease(cell);
        }

        releaseTile(cell);
        cell.reset();
    }

    /// <summary>
    /// Releases nothing until the current cell's number reaches minCellVisitedBeforeRelease. After
    /// that, it releases every visited cell in all three queues.
    /// </summary>
    void releaseVisitedCells()
    {
        if (_currentCell == null 
            || _currentCell.num < _config.minCellVisitedBeforeRelease)
        {
            return;
        }

        for (int n = 0; n < _TQueue_1._roadCells.Count; n++)
        {
            if (_TQueue_1._roadCells[n].visited)
                releaseCell(_TQueue_1._roadCells[n]);
        }
        for (int n = 0; n < _TQueue_2._roadCells.Count; n++)
        {
            if (_TQueue_2._roadCells[n].visited)
                releaseCell(_TQueue_2._roadCells[n]);
        }
        for (int n = 0; n < _mainQueue._roadCells.Count; n++)
        {
            if (_mainQueue._roadCells[n].visited)
                releaseCell(_mainQueue._roadCells[n]);
        }
    }

    void releaseAllCellsInQueue(CellQueue queue)
    {
        for (int n = 0; n < queue._roadCells.Count; n++)
            releaseCell(queue._roadCells[n]);
    }

    /// <summary>
    /// Releases one cell per frame, so dropping a branch does not stall a single frame.
    /// </summary>
    IEnumerator releaseAllCellsInQueueAsync(CellQueue queue)
    {
        for (int n = 0; n < queue._roadCells.Count; n++)
        {
            releaseCell(queue._roadCells[n]);
            yield return null;
        }
    }

    void releaseAllCells()
    {
        // Stops the branch releases still running, which are started by this same name string.
        StopCoroutine("releaseAllCellsInQueueAsync");

        releaseAllCellsInQueue(_mainQueue);
        releaseAllCellsInQueue(_TQueue_1);
        releaseAllCellsInQueue(_TQueue_2);
    }

    /// <summary>
    /// True when the pool for this type, subset and scale has a free item; a pool must exist for
    /// the type.
    /// </summary>
    public bool canFetchTile(RoadCell.CellType cellType, CellQueue queue,
                             float zScale)
    {
        return getPool(cellType, queue._currentSubset, zScale).itemsFree > 0;
    }

    public RoadTheme getCurrentTheme()
    {
        return getRoadTheme(_currentThemeName);
    }

    /// <summary>
    /// Fetches every instance so that each one is cut once, then returns them all. The pool was
    /// built with poolInstanceCount_I instances, so the loop covers all of them.
    /// </summary>
    void initCutMesh(StaticModel_Pool pool, int index)
    {
        // cut 'I' Mesh
        for (int m = 0; m < _config.poolInstanceCount_I; m++)
        {
            
            RoadCell.cutMesh(pool.fetch().prefabInstance, randZf[ index]);
        }
        pool.releaseAll();
    }

    /// <summary>
    /// Averages randZRolls uniform draws over [0, length), shifts the result by half the length and
    /// wraps it to pick an index. With the single-entry array, the average lies in [0, 1] and the
    /// shift gives [0.5, 1.5]; values of 1 or more lose 1, so the index is 0 and the scale is 1.0.
    /// </summary>
    float getRandZScale()
    {
        float n_ZF = 0.0f;

        #region 离散
        int randTime = _config.randZRolls;
        float n_1 = 0.0f;
        for (int n = 0; n < randTime; n++)
        {
            n_1 += UnityEngine.Random.Range(0f, (float)randZf.Length);
        }
        n_1 = n_1 / randTime;

        // With four entries, an average of 2.0 becomes 4.0 and wraps to index 0, while 1.9 becomes
        // 3.9, index 3. The shift moves the most likely picks from the middle indices to the ends
        // of the array.
        n_1 = n_1 + (randZf.Length / 2f);
        n_1 = n_1 >= randZf.Length ? n_1 - randZf.Length : n_1;

        times[ (int)n_1]++;

        n_ZF = randZf[(int)n_1];
        #endregion //离散

        return n_ZF;
    }
}
