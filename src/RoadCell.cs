/*
 * Models one road tile in a chain of linked tiles, plus the heading geometry for moving across it.
 * Each cell stores a heading from cellDirection: a straight run, an L corner named entry_exit, or
 * a T junction named by its entry heading. It also keeps links to up to four neighbouring cells,
 * which initialise fills by joining the new cell to the one before it; reset clears the cell's
 * flags, links and object references. The progress methods turn a fraction across the cell into a
 * world position, heading or yaw, using _SCALING as the cell length. For turns they choose the leg
 * either by the fraction or by a turned flag, and for T cells by a branch heading. Static helpers
 * give entry, exit, opposite and branch headings, place the next cell's centre, stretch tile
 * meshes along z, choose a mesh yaw per tile type, pick decoration offsets and classify tile
 * types.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Cells are plain serializable objects, not components; the tile's scene objects hang off mesh and
/// the deco, coin, bomb, stamina and powerup fields. Apart from the field initializers, a cell's
/// state is written by initialise and cleared by reset, while the geometry methods only read it.
/// </summary>
[System.Serializable]
public class RoadCell
{

    /// <summary>
    /// Tile kinds. The static classifiers near the end of the class and GetMeshOrientation each
    /// test these values case by case. A new kind has to be added to every list it belongs in, or
    /// it gets their default: false from a classifier, or an identity rotation.
    /// </summary>
    public enum CellType
    {
        /// <summary>
        /// Values are numbered implicitly from I_Tile = 0 in declaration order. Inserting a member
        /// anywhere but the end renumbers every later one, which changes what any stored or
        /// serialized integer means.
        /// </summary>
        I_Tile = 0,
        I_Tile_Jump,
        I_Tile_Duck,
        L_Tile,
        /// <summary>
        /// I_Tile_Switch is the only type whose mesh yaw reads the RoadThemeSubSet, and only subset
        /// A has entries. The classifiers count it both as an obstacle and as a jump tile.
        /// </summary>
        I_Tile_Switch,
        I_Tile_JumpDuck,
        I_Tile_Broken,
        /// <summary>
        /// Half_L and Half_R count as obstacles, but IsHalfType leaves them out; only the Front,
        /// Rear, Both, Wide and Mid variants below pass that test.
        /// </summary>
        I_Tile_Half_L,
        I_Tile_Half_R,
        I_Tile_Half_Front_L,
        I_Tile_Half_Rear_R,
        I_Tile_Half_Rear_L,
        I_Tile_Half_Front_R,
        I_Tile_Half_Both_L,
        I_Tile_Half_Both_R,
        I_Tile_Half_Wide_L,
        I_Tile_Half_Wide_R,
        /// <summary>
        /// For any straight heading, GetMeshOrientation turns the entrance mesh 180 degrees away
        /// from the exit mesh; heading north, for example, gives the entrance 180 and the exit 0.
        /// </summary>
        I_Tile_Tunnel_Entrance,
        I_Tile_Tunnel_Exit,
        /// <summary>
        /// Tunnel pieces are neither obstacles nor gameplay cells in the classifiers.
        /// isTunnelInterior is a separate flag that this class only ever sets to false.
        /// </summary>
        I_Tile_TunnelInterior_after,
        I_Tile_TunnelInterior_before,
        T_Tile,
        I_Tile_Half_Mid_L,
        I_Tile_Half_Mid_R,
        I_Tile_Side_L,
        I_Tile_Side_R,
        /// <summary>
        /// ERROR and Opening_Tile have no case in GetMeshOrientation or in any classifier, so they
        /// get an identity rotation and false from every test.
        /// </summary>
        ERROR,
        Opening_Tile
    }

    /// <summary>
    /// Headings. A plain compass name is a straight run. A pair such as north_east is an L corner,
    /// entered heading north and left heading east; the progress methods use the first word before
    /// the midpoint and the second after it. A _T name is a junction entered heading that way and
    /// left by one of the two perpendicular branches. The axes are fixed: north is +z, east +x,
    /// south -z and west -x.
    /// </summary>
    public enum cellDirection
    {
        /// <summary>
        /// invalid is 0, so it is the value of a new cell's direction until initialise sets one. It
        /// is also what the direction lookups return when nothing matches.
        /// </summary>
        invalid = 0,
        /// <summary>
        /// random has no case in any method of this class. A cell or argument holding it therefore
        /// behaves like invalid: null neighbours, zero vectors, identity rotations and invalid
        /// headings.
        /// </summary>
        random,
        north,
        east,
        south,
        west,
        north_east,
        north_west,
        south_east,
        south_west,
        east_north,
        east_south,
        west_north,
        west_south,
        /// <summary>
        /// The T names give only the entry heading. The branch taken comes from a separate argument
        /// in the methods that accept one, such as pD, pendingDir or useD1.
        /// </summary>
        north_T,
        east_T,
        south_T,
        west_T
    }

    // ------------------------------------------------------------------------
    // Name  : initialise
    // ------------------------------------------------------------------------
    public void initialise(int num, GameObject mesh, Vector3 pos, cellDirection dir, CellType type, RoadThemeSubSet subSet, RoadCell previous, CellQueueType queueType, float zScale = 1.0f)
    {
        // Fields are set first because GetMeshOrientation and assignPrevious both read
        // this.direction. The mesh transform comes next, and the neighbours are cleared before
        // assignPrevious links the new cell, so that link survives. mesh must not be null, since
        // its transform is written straight away. The zScale argument is only stored here; it
        // neither moves nor stretches the mesh.
        this.num = num;
        this.mesh = mesh;
        this.position = pos;
        this.direction = dir;
        this.type = type;
        this.queueType = queueType;
        this.roadThemeSubSet = subSet;

        // position and the mesh start at the same point, but later edits to position do not move
        // the mesh. The rotation depends on direction and type, and on subSet only for
        // I_Tile_Switch.
        this.mesh.transform.position = pos;
        this.mesh.transform.rotation = GetMeshOrientation(this.direction, this.type, subSet);

        // Clearing here, before assignPrevious runs, lets its single link stand. The other three
        // sides stay null until a later cell names this one as its previous cell.
        this.neighbourN = null;
        this.neighbourE = null;
        this.neighbourS = null;
        this.neighbourW = null;

        // assignPrevious also writes into previous, setting previous's link on the matching side
        // to this cell and overwriting whatever that side held. A null previous leaves this cell
        // with no links at all.
        this.assignPrevious(previous);

        // inUse goes true here and false in reset; the field's own comment ties it to the
        // destruction list. visited and current start false for each new setup.
        this.visited = false;
        this.current = false;
        this.inUse = true;
        this.isTunnelInterior = false;

        // The field is nulled first so that a failed lookup cannot leave an earlier mesh's
        // collider behind. The search covers the mesh object and its children; if nothing is
        // found, the cellCollider property returns null and callers must allow for that.
        _cellCollider = null;
        _cellCollider = (CellCollider)this.mesh.transform.GetComponentInChildren(typeof(CellCollider));
        if (_cellCollider != null)
        {
            // Both stumble flags are cleared here, so whatever state the collider held before, it
            // starts false for this setup.
            _cellCollider.hasStumbled1 = false;
            _cellCollider.hasStumbled2 = false;
        }

        // This field is read only by the two GetRelativeMeshPosition helpers through c.zScale,
        // where it sets this cell's half of the spacing to the next cell. The progress methods
        // take their own zScale argument instead.
        this.zScale = zScale;
    }

    // ------------------------------------------------------------------------
    // Name  : reset
    // ------------------------------------------------------------------------
    public void reset()
    {
        // Marks the cell unused and drops its links and scene references. type, direction,
        // position, zScale, num, roadThemeSubSet, queueType and coinTileType keep their old
        // values, and nothing here destroys a GameObject.
        visited = false;
        current = false;
        inUse = false;

        // Only this cell's four links are nulled. A neighbour whose field still points here keeps
        // that reference, so isNeighbourOf called with that neighbour can still return true.
        neighbourN = null;
        neighbourS = null;
        neighbourE = null;
        neighbourW = null;

        mesh = null;    //just to be safe, will add to destruction list first anyway
        decoArch = null;
        // reset leaves decoObject as a fresh empty list, while the field initializer leaves it
        // null on a cell that was never reset. Code reading it must handle both cases.
        decoObject = new List<GameObject>();
        coinObject = null;
        staminaObject = null;
        // These references are only dropped. The objects themselves stay in the scene unless
        // something else destroys them.
        bombObject = null;

        _cellCollider = null;

        // powerups is emptied in place rather than replaced, so anyone holding this list sees it
        // empty too. The GameObjects it held are not destroyed here.
        powerups.Clear();
        isTunnelInterior = false;
    }

    /// <summary>
    /// Looks only at other's four links, comparing by reference, and returns true if any of them is
    /// this cell. This cell's own links are never read. A null other throws, since its fields are
    /// read without a check.
    /// </summary>
    public bool isNeighbourOf(RoadCell other)
    {
        if (other.neighbourN == this)
        {
            return true;
        }
        else if (other.neighbourS == this)
        {
            return true;
        }
        else if (other.neighbourE == this)
        {
            return true;
        }
        else if (other.neighbourW == this)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks whether dir is a heading the cell can be left by. A straight cell accepts only its
    /// own heading, an L cell only its exit heading, and a T cell either of its two branches. The
    /// checks run in sequence, so a cell whose type is neither L nor T is judged only by exact
    /// equality.
    /// </summary>
    public bool isValidTurnDirection(RoadCell.cellDirection dir)
    {
        //first check if we are not a turning tile
        if (this.type != RoadCell.CellType.L_Tile && this.type != RoadCell.CellType.T_Tile)
        {
            //then just check if the direction faces the same way
            if (this.direction == dir)
            {
                return true;
            }
        }

        //for L, is correct progress dir
        if (this.type == CellType.L_Tile)
        {
            // 0.75 lies past the midpoint, so the lookup returns the exit heading. For north_east
            // that is east, so only dir == east passes; north is refused even though it is the
            // entry heading.
            if (dir == this._getCellProgressDirection(0.75f))
            {
                return true;
            }
        }

        //for T, correct progress dir
        if (this.type == CellType.T_Tile)
        {
            // For a T cell, dir is passed as the branch, and the second-half lookup returns it
            // only when it is one of the two branches. north_T with east or west passes; with
            // north, south or invalid the result stays invalid and the check fails.
            if (this._getCellProgressDirection(0.75f, dir) != RoadCell.cellDirection.invalid)
            {
                return true;
            }
        }

        // Reached when nothing matched: a straight cell facing another way, an L whose exit
        // differs from dir, or a T whose branches do not include dir.
        return false;
    }

    /// <summary>
    /// Returns the neighbour on the exit side. Straight and L headings use their exit heading,
    /// which is the second word for L, so east_north gives neighbourN. T headings take the branch
    /// from pD. The result is null when that side has not been linked yet, and always null for
    /// invalid and random.
    /// </summary>
    public RoadCell getNext(RoadCell.cellDirection pD)
    {
        if (direction == RoadCell.cellDirection.north || direction == RoadCell.cellDirection.east_north || direction == RoadCell.cellDirection.west_north)
        {
            return neighbourN;
        }
        else if (direction == RoadCell.cellDirection.south || direction == RoadCell.cellDirection.east_south || direction == RoadCell.cellDirection.west_south)
        {
            return neighbourS;
        }
        else if (direction == RoadCell.cellDirection.east || direction == RoadCell.cellDirection.north_east || direction == RoadCell.cellDirection.south_east)
        {
            return neighbourE;
        }
        else if (direction == RoadCell.cellDirection.west || direction == RoadCell.cellDirection.north_west || direction == RoadCell.cellDirection.south_west)
        {
            return neighbourW;
        }
        else if (direction == RoadCell.cellDirection.north_T)
        {
            // Only east is tested for north_T and south_T, and only north for east_T and west_T.
            // Any other pD, including invalid or the stem heading, falls through to the west or
            // south branch without an error.
            if (pD == RoadCell.cellDirection.east)
            {
                return neighbourE;
            }
            else
            {
                return neighbourW;
            }
        }
        else if (direction == RoadCell.cellDirection.south_T)
        {
            if (pD == RoadCell.cellDirection.east)
            {
                return neighbourE;
            }
            else
            {
                return neighbourW;
            }
        }
        else if (direction == RoadCell.cellDirection.east_T)
        {
            if (pD == RoadCell.cellDirection.north)
            {
                return neighbourN;
            }
            else
            {
                return neighbourS;
            }
        }
        else if (direction == RoadCell.cellDirection.west_T)
        {
            if (pD == RoadCell.cellDirection.north)
            {
                return neighbourN;
            }
            else
            {
                return neighbourS;
            }
        }
        else
        {
            // Reached only for invalid and random, since every other heading is covered above.
            return null;
        }
    }

    /// <summary>
    /// Returns the neighbour opposite the side getNext would pick for the same heading; north,
    /// east_north and west_north, for example, all give neighbourS. For T headings, pD must be
    /// exactly one of the two branches. Unlike getNext there is no fallback branch, so any other pD
    /// returns null.
    /// </summary>
    public RoadCell getPrevious(RoadCell.cellDirection pD)
    {
        if (direction == RoadCell.cellDirection.north || direction == RoadCell.cellDirection.east_north || direction == RoadCell.cellDirection.west_north)
        {
            return neighbourS;
        }
        else if (direction == RoadCell.cellDirection.south || direction == RoadCell.cellDirection.east_south || direction == RoadCell.cellDirection.west_south)
        {
            return neighbourN;
        }
        else if (direction == RoadCell.cellDirection.east || direction == RoadCell.cellDirection.north_east || direction == RoadCell.cellDirection.south_east)
        {
            return neighbourW;
        }
        else if (direction == RoadCell.cellDirection.west || direction == RoadCell.cellDirection.north_west || direction == RoadCell.cellDirection.south_west)
        {
            return neighbourE;
        }
        else if (direction == RoadCell.cellDirection.north_T)
        {
            // north_T with pD east gives neighbourW, the mirror of getNext's neighbourE for the
            // same inputs.
            if (pD == RoadCell.cellDirection.east)
            {
                return neighbourW;
            }
            else if (pD == RoadCell.cellDirection.west)
            {
                return neighbourE;
            }
        }
        else if (direction == RoadCell.cellDirection.south_T)
        {
            if (pD == RoadCell.cellDirection.east)
            {
                return neighbourW;
            }
            else if (pD == RoadCell.cellDirection.west)
            {
                return neighbourE;
            }
        }
        else if (direction == RoadCell.cellDirection.east_T)
        {
            if (pD == RoadCell.cellDirection.north)
            {
                return neighbourS;
            }
            else if (pD == RoadCell.cellDirection.south)
            {
                return neighbourN;
            }
        }
        else if (direction == RoadCell.cellDirection.west_T)
        {
            if (pD == RoadCell.cellDirection.north)
            {
                return neighbourS;
            }
            else if (pD == RoadCell.cellDirection.south)
            {
                return neighbourN;
            }
        }
        // Reached for invalid and random, and for a T heading whose pD matched neither branch.
        return null;
    }

    /// <summary>
    /// Gives the world point a fraction of the way along the cell's path. The turned flag, not the
    /// fraction, picks which leg of an L or T to measure along. Straight headings ignore turned and
    /// pD.
    /// </summary>
    public Vector3 getCellProgressPosition(float percentAcross, RoadCell.cellDirection pD = RoadCell.cellDirection.invalid, float zScale = 1f, bool turned = true)
    {
        Vector3 vector = position;
        // distance = 6 * (percentAcross - 0.5) * zScale. With zScale 1, 0 gives -3 at the entry
        // edge, 0.5 gives 0 at the centre and 1 gives +3 at the exit edge. A north cell centred at
        // z = 10 with 0.75 returns z = 11.5, and a south cell returns z = 8.5 because the sign
        // flips. Nothing clamps percentAcross, and y is never changed.
        float distance = (RoadCell._SCALING * (percentAcross - 0.5f) * zScale);

        if (direction == RoadCell.cellDirection.north)
        {
            vector.z += distance;
        }
        if (direction == RoadCell.cellDirection.south)
        {
            vector.z -= distance;
        }
        if (direction == RoadCell.cellDirection.east)
        {
            vector.x += distance;
        }
        if (direction == RoadCell.cellDirection.west)
        {
            vector.x -= distance;
        }
        if (direction == RoadCell.cellDirection.north_east)
        {
            // For L headings, turned measures along the exit leg and not turned along the entry
            // leg, both as straight lines through the centre. With north_east and 0.25, turned
            // gives x - 1.5 and not turned gives z - 1.5.
            if (turned)
            {
                vector.x += distance;
            }
            else
            {
                vector.z += distance;
            }
        }
        if (direction == RoadCell.cellDirection.north_west)
        {
            if (turned)
            {
                vector.x -= distance;
            }
            else
            {
                vector.z += distance;
            }
        }
        if (direction == RoadCell.cellDirection.south_east)
        {
            if (turned)
            {
                vector.x += distance;
            }
            else
            {
                vector.z -= distance;
            }
        }
        if (direction == RoadCell.cellDirection.south_west)
        {
            if (turned)
            {
                vector.x -= distance;
            }
            else
            {
                vector.z -= distance;
            }
        }
        if (direction == RoadCell.cellDirection.east_north)
        {
            if (turned)
            {
                vector.z += distance;
            }
            else
            {
                vector.x += distance;
            }
        }
        if (direction == RoadCell.cellDirection.east_south)
        {
            if (turned)
            {
                vector.z -= distance;
            }
            else
            {
                vector.x += distance;
            }
        }
        if (direction == RoadCell.cellDirection.west_north)
        {
            if (turned)
            {
                vector.z += distance;
            }
            else
            {
                vector.x -= distance;
            }
        }
        if (direction == RoadCell.cellDirection.west_south)
        {
            if (turned)
            {
                vector.z -= distance;   
            }
            else
            {
                vector.x -= distance;
            }
        }
        // For T headings, not turned follows the stem along the entry heading, and turned follows
        // the branch named by pD. If turned is set but pD is neither branch, no axis moves and the
        // centre is returned for every percentAcross.
        if (direction == RoadCell.cellDirection.north_T)
        {
            if (!turned)
            {
                vector.z += distance;
            }
            else
            {
                if (pD == RoadCell.cellDirection.east)
                {
                    vector.x += distance;
                }
                if (pD == RoadCell.cellDirection.west)
                {
                    vector.x -= distance;
                }
            }
        }
        if (direction == RoadCell.cellDirection.south_T)
        {
            if (!turned)
            {
                vector.z -= distance;
            }
            else
            {
                if (pD == RoadCell.cellDirection.east)
                {
                    vector.x += distance;
                }
                if (pD == RoadCell.cellDirection.west)
                {
                    vector.x -= distance;
                }
            }
        }
        if (direction == RoadCell.cellDirection.east_T)
        {
            if (!turned)
            {
                vector.x += distance;
            }
            else
            {
                if (pD == RoadCell.cellDirection.north)
                {
                    vector.z += distance;
                }
                if (pD == RoadCell.cellDirection.south)
                {
                    vector.z -= distance;
                }
            }
        }
        if (direction == RoadCell.cellDirection.west_T)
        {
            if (!turned)
            {
                vector.x -= distance;
            }
            else
            {
                if (pD == RoadCell.cellDirection.north)
                {
                    vector.z += distance;
                }
                if (pD == RoadCell.cellDirection.south)
                {
                    vector.z -= distance;
                }
            }
        }

        // Each heading matches at most one block, so at most one axis moves. invalid and random
        // return position unchanged.
        return vector;
    }

    /// <summary>
    /// Same distance formula as getCellProgressPosition, but for turns the fraction itself picks
    /// the leg: up to 0.5 along the entry heading, past 0.5 along the exit heading. This traces a
    /// right-angled path into the centre and out of the side. At exactly 0.5 both legs give zero
    /// offset, so the path has no jump.
    /// </summary>
    public Vector3 _getCellProgressPosition(float percentAcross, RoadCell.cellDirection pD = RoadCell.cellDirection.invalid, float zScale = 1f)
    {
        Vector3 vector = position;
        // Example: north_east centred at the origin with zScale 1 gives (0, 0, -1.5) at 0.25, the
        // centre at 0.5 and (1.5, 0, 0) at 0.75.
        float distance = (RoadCell._SCALING * (percentAcross - 0.5f) * zScale);

        if (direction == RoadCell.cellDirection.north)
        {
            vector.z += distance;
        }
        if (direction == RoadCell.cellDirection.south)
        {
            vector.z -= distance;
        }
        if (direction == RoadCell.cellDirection.east)
        {
            vector.x += distance;
        }
        if (direction == RoadCell.cellDirection.west)
        {
            vector.x -= distance;
        }
        // Each L heading has a <= 0.5 test and a > 0.5 test, so exactly one branch runs for any
        // finite percentAcross.
        if (direction == RoadCell.cellDirection.north_east && percentAcross <= 0.5f)
        {
            vector.z += distance;
        }
        if (direction == RoadCell.cellDirection.north_east && percentAcross > 0.5f)
        {
            vector.x += distance;
        }
        if (direction == RoadCell.cellDirection.north_west && percentAcross <= 0.5f)
        {
            vector.z += distance;
        }
        if (direction == RoadCell.cellDirection.north_west && percentAcross > 0.5f)
        {
            vector.x -= distance;
        }
        if (direction == RoadCell.cellDirection.south_east && percentAcross <= 0.5f)
        {
            vector.z -= distance;
        }
        if (direction == RoadCell.cellDirection.south_east && percentAcross > 0.5f)
        {
            vector.x += distance;
        }
        if (direction == RoadCell.cellDirection.south_west && percentAcross <= 0.5f)
        {
            vector.z -= distance;
        }
        if (direction == RoadCell.cellDirection.south_west && percentAcross > 0.5f)
        {
            vector.x -= distance;
        }
        if (direction == RoadCell.cellDirection.east_north && percentAcross <= 0.5f)
        {
            vector.x += distance;
        }
        if (direction == RoadCell.cellDirection.east_north && percentAcross > 0.5f)
        {
            vector.z += distance;
        }
        if (direction == RoadCell.cellDirection.east_south && percentAcross <= 0.5f)
        {
            vector.x += distance;
        }
        if (direction == RoadCell.cellDirection.east_south && percentAcross > 0.5f)
        {
            vector.z -= distance;
        }
        if (direction == RoadCell.cellDirection.west_north && percentAcross <= 0.5f)
        {
            vector.x -= distance;
        }
        if (direction == RoadCell.cellDirection.west_north && percentAcross > 0.5f)
        {
            vector.z += distance;
        }
        if (direction == RoadCell.cellDirection.west_south && percentAcross <= 0.5f)
        {
            vector.x -= distance;
        }
        if (direction == RoadCell.cellDirection.west_south && percentAcross > 0.5f)
        {
            vector.z -= distance;
        }
        // For T headings the second half follows pD. If pD is not a branch, every fraction past
        // 0.5 returns the centre, so a point moving across the cell stops there.
        if (direction == RoadCell.cellDirection.north_T)
        {
            if (percentAcross <= 0.5f)
            {
                vector.z += distance;
            }
            else
            {
                if (pD == RoadCell.cellDirection.east)
                {
                    vector.x += distance;
                }
                if (pD == RoadCell.cellDirection.west)
                {
                    vector.x -= distance;
                }
            }
        }
        if (direction == RoadCell.cellDirection.south_T)
        {
            if (percentAcross <= 0.5f)
            {
                vector.z -= distance;
            }
            else
            {
                if (pD == RoadCell.cellDirection.east)
                {
                    vector.x += distance;
                }
                if (pD == RoadCell.cellDirection.west)
                {
                    vector.x -= distance;
                }
            }
        }
        if (direction == RoadCell.cellDirection.east_T)
        {
            if (percentAcross <= 0.5f)
            {
                vector.x += distance;
            }
            else
            {
                if (pD == RoadCell.cellDirection.north)
                {
                    vector.z += distance;
                }
                if (pD == RoadCell.cellDirection.south)
                {
                    vector.z -= distance;
                }
            }
        }
        if (direction == RoadCell.cellDirection.west_T)
        {
            if (percentAcross <= 0.5f)
            {
                vector.x -= distance;
            }
            else
            {
                if (pD == RoadCell.cellDirection.north)
                {
                    vector.z += distance;
                }
                if (pD == RoadCell.cellDirection.south)
                {
                    vector.z -= distance;
                }
            }
        }

        // invalid and random headings return the centre for every fraction.
        return vector;
    }

    /// <summary>
    /// Heading at a fraction across the cell, split at 0.5 the same way as
    /// _getCellProgressPosition. Straight cells always give their own heading; L cells give the
    /// entry heading up to 0.5 and the exit heading after; T cells give the entry heading up to 0.5
    /// and then pD if it is a branch.
    /// </summary>
    public RoadCell.cellDirection _getCellProgressDirection(float percentAcross, RoadCell.cellDirection pD = RoadCell.cellDirection.invalid)
    {
        RoadCell.cellDirection resultDir = RoadCell.cellDirection.invalid;

        if (direction == RoadCell.cellDirection.north)
        {
            resultDir = RoadCell.cellDirection.north;
        }
        if (direction == RoadCell.cellDirection.south)
        {
            resultDir = RoadCell.cellDirection.south;
        }
        if (direction == RoadCell.cellDirection.east)
        {
            resultDir = RoadCell.cellDirection.east;
        }
        if (direction == RoadCell.cellDirection.west)
        {
            resultDir = RoadCell.cellDirection.west;
        }
        if (direction == RoadCell.cellDirection.north_east && percentAcross <= 0.5f)
        {
            resultDir = RoadCell.cellDirection.north;
        }
        if (direction == RoadCell.cellDirection.north_east && percentAcross > 0.5f)
        {
            resultDir = RoadCell.cellDirection.east;
        }
        if (direction == RoadCell.cellDirection.north_west && percentAcross <= 0.5f)
        {
            resultDir = RoadCell.cellDirection.north;
        }
        if (direction == RoadCell.cellDirection.north_west && percentAcross > 0.5f)
        {
            resultDir = RoadCell.cellDirection.west;
        }
        if (direction == RoadCell.cellDirection.south_east && percentAcross <= 0.5f)
        {
            resultDir = RoadCell.cellDirection.south;
        }
        if (direction == RoadCell.cellDirection.south_east && percentAcross > 0.5f)
        {
            resultDir = RoadCell.cellDirection.east;
        }
        if (direction == RoadCell.cellDirection.south_west && percentAcross <= 0.5f)
        {
            resultDir = RoadCell.cellDirection.south;
        }
        if (direction == RoadCell.cellDirection.south_west && percentAcross > 0.5f)
        {
            resultDir = RoadCell.cellDirection.west;
        }
        if (direction == RoadCell.cellDirection.east_north && percentAcross <= 0.5f)
        {
            resultDir = RoadCell.cellDirection.east;
        }
        if (direction == RoadCell.cellDirection.east_north && percentAcross > 0.5f)
        {
            resultDir = RoadCell.cellDirection.north;
        }
        if (direction == RoadCell.cellDirection.east_south && percentAcross <= 0.5f)
        {
            resultDir = RoadCell.cellDirection.east;
        }
        if (direction == RoadCell.cellDirection.east_south && percentAcross > 0.5f)
        {
            resultDir = RoadCell.cellDirection.south;
        }
        if (direction == RoadCell.cellDirection.west_north && percentAcross <= 0.5f)
        {
            resultDir = RoadCell.cellDirection.west;
        }
        if (direction == RoadCell.cellDirection.west_north && percentAcross > 0.5f)
        {
            resultDir = RoadCell.cellDirection.north;
        }
        if (direction == RoadCell.cellDirection.west_south && percentAcross <= 0.5f)
        {
            resultDir = RoadCell.cellDirection.west;
        }
        if (direction == RoadCell.cellDirection.west_south && percentAcross > 0.5f)
        {
            resultDir = RoadCell.cellDirection.south;
        }
        // When pD is not a branch, the second half of a T leaves the result invalid;
        // isValidTurnDirection relies on this to reject a heading that is not a branch.
        if (direction == RoadCell.cellDirection.north_T)
        {
            if (percentAcross <= 0.5f)
            {
                resultDir = RoadCell.cellDirection.north;
            }
            else
            {
                if (pD == RoadCell.cellDirection.east)
                {
                    resultDir = RoadCell.cellDirection.east;
                }
                if (pD == RoadCell.cellDirection.west)
                {
                    resultDir = RoadCell.cellDirection.west;
                }
            }
        }
        if (direction == RoadCell.cellDirection.south_T)
        {
            if (percentAcross <= 0.5f)
            {
                resultDir = RoadCell.cellDirection.south;
            }
            else
            {
                if (pD == RoadCell.cellDirection.east)
                {
                    resultDir = RoadCell.cellDirection.east;
                }
                if (pD == RoadCell.cellDirection.west)
                {
                    resultDir = RoadCell.cellDirection.west;
                }
            }
        }
        if (direction == RoadCell.cellDirection.east_T)
        {
            if (percentAcross <= 0.5f)
            {
                resultDir = RoadCell.cellDirection.east;
            }
            else
            {
                if (pD == RoadCell.cellDirection.north)
                {
                    resultDir = RoadCell.cellDirection.north;
                }
                if (pD == RoadCell.cellDirection.south)
                {
                    resultDir = RoadCell.cellDirection.south;
                }
            }
        }
        if (direction == RoadCell.cellDirection.west_T)
        {
            if (percentAcross <= 0.5f)
            {
                resultDir = RoadCell.cellDirection.west;
            }
            else
            {
                if (pD == RoadCell.cellDirection.north)
                {
                    resultDir = RoadCell.cellDirection.north;
                }
                if (pD == RoadCell.cellDirection.south)
                {
                    resultDir = RoadCell.cellDirection.south;
                }
            }
        }
        // invalid and random cell headings always give invalid.
        return resultDir;
    }

    /// <summary>
    /// Same mapping with the turned flag in place of the 0.5 split. turned gives the exit heading
    /// for an L or pD's branch for a T, and false gives the entry heading. percentAcross is
    /// accepted but never read in this method.
    /// </summary>
    public RoadCell.cellDirection getCellProgressDirection(float percentAcross, RoadCell.cellDirection pD = RoadCell.cellDirection.invalid, bool turned = true)
    {
        RoadCell.cellDirection resultDir = RoadCell.cellDirection.invalid;

        if (direction == RoadCell.cellDirection.north)
        {
            resultDir = RoadCell.cellDirection.north;
        }
        if (direction == RoadCell.cellDirection.south)
        {
            resultDir = RoadCell.cellDirection.south;
        }
        if (direction == RoadCell.cellDirection.east)
        {
            resultDir = RoadCell.cellDirection.east;
        }
        if (direction == RoadCell.cellDirection.west)
        {
            resultDir = RoadCell.cellDirection.west;
        }
        if (direction == RoadCell.cellDirection.north_east)
        {
            if (turned)
            {
                resultDir = RoadCell.cellDirection.east;
            }
            else
            {
                resultDir = RoadCell.cellDirection.north;
            }
        }
        if (direction == RoadCell.cellDirection.north_west)
        {
            if (turned)
            {
                resultDir = RoadCell.cellDirection.west;
            }
            else
            {
                resultDir = RoadCell.cellDirection.north;
            }
        }
        if (direction == RoadCell.cellDirection.south_east)
        {
            if (turned)
            {
                resultDir = RoadCell.cellDirection.east;
            }
            else
            {
                resultDir = RoadCell.cellDirection.south;
            }
        }
        if (direction == RoadCell.cellDirection.south_west)
        {
            if (turned)
            {
                resultDir = RoadCell.cellDirection.west;
            }
            else
            {
                resultDir = RoadCell.cellDirection.south;
            }
        }
        if (direction == RoadCell.cellDirection.east_north)
        {
            if (turned)
            {
                resultDir = RoadCell.cellDirection.north;
            }
            else
            {
                resultDir = RoadCell.cellDirection.east;
            }
        }
        if (direction == RoadCell.cellDirection.east_south)
        {
            if (turned)
            {
                resultDir = RoadCell.cellDirection.south;
            }
            else
            {
                resultDir = RoadCell.cellDirection.east;
            }
        }
        if (direction == RoadCell.cellDirection.west_north)
        {
            if (turned)
            {
                resultDir = RoadCell.cellDirection.north;
            }
            else
            {
                resultDir = RoadCell.cellDirection.west;
            }
        }
        if (direction == RoadCell.cellDirection.west_south)
        {
            if (turned)
            {
                resultDir = RoadCell.cellDirection.south;
            }
            else
            {
                resultDir = RoadCell.cellDirection.west;
            }
        }
        // north_T with turned and pD east gives east. With turned and a pD that is not a branch,
        // such as north or invalid, the result stays invalid.
        if (direction == RoadCell.cellDirection.north_T)
        {
            if (!turned)
            {
                resultDir = RoadCell.cellDirection.north;
            }
            else
            {
                if (pD == RoadCell.cellDirection.east)
                {
                    resultDir = RoadCell.cellDirection.east;
                }
                if (pD == RoadCell.cellDirection.west)
                {
                    resultDir = RoadCell.cellDirection.west;
                }
            }
        }
        if (direction == RoadCell.cellDirection.south_T)
        {
            if (!turned)
            {
                resultDir = RoadCell.cellDirection.south;
            }
            else
            {
                if (pD == RoadCell.cellDirection.east)
                {
                    resultDir = RoadCell.cellDirection.east;
                }
                if (pD == RoadCell.cellDirection.west)
                {
                    resultDir = RoadCell.cellDirection.west;
                }
            }
        }
        if (direction == RoadCell.cellDirection.east_T)
        {
            if (!turned)
            {
                resultDir = RoadCell.cellDirection.east;
            }
            else
            {
                if (pD == RoadCell.cellDirection.north)
                {
                    resultDir = RoadCell.cellDirection.north;
                }
                if (pD == RoadCell.cellDirection.south)
                {
                    resultDir = RoadCell.cellDirection.south;
                }
            }
        }
        if (direction == RoadCell.cellDirection.west_T)
        {
            if (!turned)
            {
                resultDir = RoadCell.cellDirection.west;
            }
            else
            {
                if (pD == RoadCell.cellDirection.north)
                {
                    resultDir = RoadCell.cellDirection.north;
                }
                if (pD == RoadCell.cellDirection.south)
                {
                    resultDir = RoadCell.cellDirection.south;
                }
            }
        }
        // Straight headings return themselves whatever turned is.
        return resultDir;
    }

    /// <summary>
    /// Yaw about y only: 0 for north, 90 east, 180 south and 270 west, matching the axes the
    /// position methods move along. The legs are chosen by percentAcross split at 0.5, as in
    /// _getCellProgressPosition. The identity default equals the north yaw, so an invalid heading
    /// or an unmatched T branch cannot be told apart from facing north.
    /// </summary>
    public Quaternion _getCellProgressRotation(float percentAcross, RoadCell.cellDirection pD)
    {
        Quaternion q = Quaternion.identity;

        if (direction == RoadCell.cellDirection.north)
        {
            q = Quaternion.Euler(0f, 0f, 0f);
        }
        if (direction == RoadCell.cellDirection.south)
        {
            q = Quaternion.Euler(0f, 180f, 0f);
        }
        if (direction == RoadCell.cellDirection.east)
        {
            q = Quaternion.Euler(0f, 90f, 0f);
        }
        if (direction == RoadCell.cellDirection.west)
        {
            q = Quaternion.Euler(0f, 270f, 0f);
        }
        // Example: north_east gives 0 up to 0.5 and 90 after, so the facing snaps by a quarter
        // turn at the centre rather than easing round.
        if (direction == RoadCell.cellDirection.north_east && percentAcross <= 0.5f)
        {
            q = Quaternion.Euler(0f, 0f, 0f);
        }
        if (direction == RoadCell.cellDirection.north_east && percentAcross > 0.5f)
        {
            q = Quaternion.Euler(0f, 90f, 0f);
        }
        if (direction == RoadCell.cellDirection.north_west && percentAcross <= 0.5f)
        {
            q = Quaternion.Euler(0f, 0f, 0f);
        }
        if (direction == RoadCell.cellDirection.north_west && percentAcross > 0.5f)
        {
            q = Quaternion.Euler(0f, 270f, 0f);
        }
        if (direction == RoadCell.cellDirection.south_east && percentAcross <= 0.5f)
        {
            q = Quaternion.Euler(0f, 180f, 0f);
        }
        if (direction == RoadCell.cellDirection.south_east && percentAcross > 0.5f)
        {
            q = Quaternion.Euler(0f, 90f, 0f);
        }
        if (direction == RoadCell.cellDirection.south_west && percentAcross <= 0.5f)
        {
            q = Quaternion.Euler(0f, 180f, 0f);
        }
        if (direction == RoadCell.cellDirection.south_west && percentAcross > 0.5f)
        {
            q = Quaternion.Euler(0f, 270f, 0f);
        }
        if (direction == RoadCell.cellDirection.east_north && percentAcross <= 0.5f)
        {
            q = Quaternion.Euler(0f, 90f, 0f);
        }
        if (direction == RoadCell.cellDirection.east_north && percentAcross > 0.5f)
        {
            q = Quaternion.Euler(0f, 0f, 0f);
        }
        if (direction == RoadCell.cellDirection.east_south && percentAcross <= 0.5f)
        {
            q = Quaternion.Euler(0f, 90f, 0f);
        }
        if (direction == RoadCell.cellDirection.east_south && percentAcross > 0.5f)
        {
            q = Quaternion.Euler(0f, 180f, 0f);
        }
        if (direction == RoadCell.cellDirection.west_north && percentAcross <= 0.5f)
        {
            q = Quaternion.Euler(0f, 270f, 0f);
        }
        if (direction == RoadCell.cellDirection.west_north && percentAcross > 0.5f)
        {
            q = Quaternion.Euler(0f, 0f, 0f);
        }
        if (direction == RoadCell.cellDirection.west_south && percentAcross <= 0.5f)
        {
            q = Quaternion.Euler(0f, 270f, 0f);
        }
        if (direction == RoadCell.cellDirection.west_south && percentAcross > 0.5f)
        {
            q = Quaternion.Euler(0f, 180f, 0f);
        }
        // T cells face their entry heading up to 0.5, then pD's branch; a pD that is not a branch
        // leaves the identity default in place.
        if (direction == RoadCell.cellDirection.north_T)
        {
            if (percentAcross <= 0.5f)
            {
                q = Quaternion.Euler(0f, 0f, 0f);
            }
            else
            {
                if (pD == RoadCell.cellDirection.east)
                {
                    q = Quaternion.Euler(0f, 90f, 0f);
                }
                if (pD == RoadCell.cellDirection.west)
                {
                    q = Quaternion.Euler(0f, 270f, 0f);
                }
            }
        }
        if (direction == RoadCell.cellDirection.south_T)
        {
            if (percentAcross <= 0.5f)
            {
                q = Quaternion.Euler(0f, 180f, 0f);
            }
            else
            {
                if (pD == RoadCell.cellDirection.east)
                {
                    q = Quaternion.Euler(0f, 90f, 0f);
                }
                if (pD == RoadCell.cellDirection.west)
                {
                    q = Quaternion.Euler(0f, 270f, 0f);
                }
            }
        }
        if (direction == RoadCell.cellDirection.east_T)
        {
            if (percentAcross <= 0.5f)
            {
                q = Quaternion.Euler(0f, 90f, 0f);
            }
            else
            {
                if (pD == RoadCell.cellDirection.north)
                {
                    q = Quaternion.Euler(0f, 0f, 0f);
                }
                if (pD == RoadCell.cellDirection.south)
                {
                    q = Quaternion.Euler(0f, 180f, 0f);
                }
            }
        }
        if (direction == RoadCell.cellDirection.west_T)
        {
            if (percentAcross <= 0.5f)
            {
                q = Quaternion.Euler(0f, 270f, 0f);
            }
            else
            {
                if (pD == RoadCell.cellDirection.north)
                {
                    q = Quaternion.Euler(0f, 0f, 0f);
                }
                if (pD == RoadCell.cellDirection.south)
                {
                    q = Quaternion.Euler(0f, 180f, 0f);
                }
            }
        }
        // Every value built above is a pure y rotation, so no method here gives pitch or roll.
        return q;
    }

    /// <summary>
    /// Turned-flag version of _getCellProgressRotation. percentAcross is not read, and pD matters
    /// only for T headings.
    /// </summary>
    public Quaternion getCellProgressRotation(float percentAcross, RoadCell.cellDirection pD, bool turned = true)
    {
        Quaternion q = Quaternion.identity;

        if (direction == RoadCell.cellDirection.north)
        {
            q = Quaternion.Euler(0f, 0f, 0f);
        }
        if (direction == RoadCell.cellDirection.south)
        {
            q = Quaternion.Euler(0f, 180f, 0f);
        }
        if (direction == RoadCell.cellDirection.east)
        {
            q = Quaternion.Euler(0f, 90f, 0f);
        }
        if (direction == RoadCell.cellDirection.west)
        {
            q = Quaternion.Euler(0f, 270f, 0f);
        }
        // For L headings, turned gives the exit yaw and not turned the entry yaw; north_east gives
        // 90 and 0.
        if (direction == RoadCell.cellDirection.north_east)
        {
            if (turned)
            {
                q = Quaternion.Euler(0f, 90f, 0f);
            }
            else
            {
                q = Quaternion.Euler(0f, 0f, 0f);
            }
        }
        if (direction == RoadCell.cellDirection.north_west)
        {
            if (turned)
            {
                q = Quaternion.Euler(0f, 270f, 0f);
            }
            else
            {
                q = Quaternion.Euler(0f, 0f, 0f);
            }
        }
        if (direction == RoadCell.cellDirection.south_east)
        {
            if (turned)
            {
                q = Quaternion.Euler(0f, 90f, 0f);
            }
            else
            {
                q = Quaternion.Euler(0f, 180f, 0f);
            }
        }
        if (direction == RoadCell.cellDirection.south_west)
        {
            if (turned)
            {
                q = Quaternion.Euler(0f, 270f, 0f);
            }
            else
            {
                q = Quaternion.Euler(0f, 180f, 0f);
            }
        }
        if (direction == RoadCell.cellDirection.east_north)
        {
            if (turned)
            {
                q = Quaternion.Euler(0f, 0f, 0f);
            }
            else
            {
                q = Quaternion.Euler(0f, 90f, 0f);
            }
        }
        if (direction == RoadCell.cellDirection.east_south)
        {
            if (turned)
            {
                q = Quaternion.Euler(0f, 180f, 0f);
            }
            else
            {
                q = Quaternion.Euler(0f, 90f, 0f);
            }
        }
        if (direction == RoadCell.cellDirection.west_north)
        {
            if (turned)
            {
                q = Quaternion.Euler(0f, 0f, 0f);
            }
            else
            {
                q = Quaternion.Euler(0f, 270f, 0f);
            }
        }
        if (direction == RoadCell.cellDirection.west_south)
        {
            if (turned)
            {
                q = Quaternion.Euler(0f, 180f, 0f);
            }
            else
            {
                q = Quaternion.Euler(0f, 270f, 0f);
            }
        }
        // T cells use the entry yaw when not turned, otherwise pD's branch. A turned T with pD not
        // a branch returns identity, the same as north.
        if (direction == RoadCell.cellDirection.north_T)
        {
            if (!turned)
            {
                q = Quaternion.Euler(0f, 0f, 0f);
            }
            else
            {
                if (pD == RoadCell.cellDirection.east)
                {
                    q = Quaternion.Euler(0f, 90f, 0f);
                }
                if (pD == RoadCell.cellDirection.west)
                {
                    q = Quaternion.Euler(0f, 270f, 0f);
                }
            }
        }
        if (direction == RoadCell.cellDirection.south_T)
        {
            if (!turned)
            {
                q = Quaternion.Euler(0f, 180f, 0f);
            }
            else
            {
                if (pD == RoadCell.cellDirection.east)
                {
                    q = Quaternion.Euler(0f, 90f, 0f);
                }
                if (pD == RoadCell.cellDirection.west)
                {
                    q = Quaternion.Euler(0f, 270f, 0f);
                }
            }
        }
        if (direction == RoadCell.cellDirection.east_T)
        {
            if (!turned)
            {
                q = Quaternion.Euler(0f, 90f, 0f);
            }
            else
            {
                if (pD == RoadCell.cellDirection.north)
                {
                    q = Quaternion.Euler(0f, 0f, 0f);
                }
                if (pD == RoadCell.cellDirection.south)
                {
                    q = Quaternion.Euler(0f, 180f, 0f);
                }
            }
        }
        if (direction == RoadCell.cellDirection.west_T)
        {
            if (!turned)
            {
                q = Quaternion.Euler(0f, 270f, 0f);
            }
            else
            {
                if (pD == RoadCell.cellDirection.north)
                {
                    q = Quaternion.Euler(0f, 0f, 0f);
                }
                if (pD == RoadCell.cellDirection.south)
                {
                    q = Quaternion.Euler(0f, 180f, 0f);
                }
            }
        }
        return q;
    }

    public int num;                    // number in list

    public CellType type;              // straight, T or L
    /// <summary>
    /// Root object of the tile. initialise moves and rotates it and searches it for the
    /// CellCollider; reset only drops the reference.
    /// </summary>
    public GameObject mesh;

    /// <summary>
    /// World centre of the cell. Every progress position is this point moved along x or z, and
    /// GetRelativeMeshPosition steps from it when placing the next cell.
    /// </summary>
    public Vector3 position;
    public cellDirection direction;     // (L and T specific) Direction that the tile is heading

    /// <summary>
    /// Links by compass side: N toward +z, E toward +x, S toward -z, W toward -x. assignPrevious
    /// fills them in pairs, one on each cell, and getNext and getPrevious read them.
    /// </summary>
    public RoadCell neighbourN;
    public RoadCell neighbourE;
    public RoadCell neighbourS;
    public RoadCell neighbourW;

    /// <summary>
    /// Length multiplier of this cell along its heading. Half of it, times 6, is this cell's share
    /// of the gap when the next cell is placed.
    /// </summary>
    public float zScale = 1f;           // scale factor of this road

    public bool visited;	            // already used
    public bool current;		        // current cell
    public bool inUse;		            // checking if cell is waiting in destruction list or in use
    public RoadThemeSubSet roadThemeSubSet;        // variant
    /// <summary>
    /// initialise and reset both set this to false; nothing in this class sets it true.
    /// </summary>
    public bool isTunnelInterior;

    public GameObject decoArch = null;              // Decoration attached to cell - archey bit
    public List<GameObject> decoObject = null;      // Decoration object attached to cell - a pyramid or something
    /// <summary>
    /// Created with the cell and emptied in place by reset. This class never replaces the list,
    /// unlike decoObject.
    /// </summary>
    public List<GameObject> powerups = new List<GameObject>();
    /// <summary>
    /// initialise leaves this and the bomb, stamina and decoration fields alone. A cell set up
    /// again without a reset in between keeps them.
    /// </summary>
    public GameObject coinObject;

    public string d_tag;             // debug tag
    /// <summary>
    /// Neither initialise nor reset writes this, so it keeps whatever value it last had.
    /// </summary>
    public CoinTileType coinTileType;
    public GameObject bombObject;
    public GameObject staminaObject;

    /// <summary>
    /// Backing field for cellCollider. It is set by the lookup in initialise and nulled in reset.
    /// </summary>
    private CellCollider _cellCollider;
    public CellCollider cellCollider
    {
        // Read-only access; the value is null before initialise, after reset, or when the mesh
        // carries no CellCollider.
        get { return _cellCollider; }
    }

    /// <summary>
    /// Set by initialise and left in place by reset.
    /// </summary>
    public CellQueueType queueType;

    /// <summary>
    /// Writes the two branch headings of a T into d1 and d2: north_T gives (east, west), south_T
    /// (west, east), east_T (north, south) and west_T (south, north). getResultDir's useD1 follows
    /// the same order. For non-T headings neither ref is written, so callers get back whatever they
    /// passed in.
    /// </summary>
    public static void getAvailableDirectionT(RoadCell.cellDirection cellDir, ref RoadCell.cellDirection d1, ref RoadCell.cellDirection d2)
    {
        if (cellDir == RoadCell.cellDirection.north_T)
        {
            d1 = RoadCell.cellDirection.east;
            d2 = RoadCell.cellDirection.west;
        }
        if (cellDir == RoadCell.cellDirection.south_T)
        {
            d1 = RoadCell.cellDirection.west;
            d2 = RoadCell.cellDirection.east;
        }
        if (cellDir == RoadCell.cellDirection.east_T)
        {
            d1 = RoadCell.cellDirection.north;
            d2 = RoadCell.cellDirection.south;
        }
        if (cellDir == RoadCell.cellDirection.west_T)
        {
            d1 = RoadCell.cellDirection.south;
            d2 = RoadCell.cellDirection.north;
        }
    }

    /// <summary>
    /// Exit heading of a cell. Straight cells give their own heading, L cells their second word,
    /// and T cells d1 or d2 in getAvailableDirectionT's order; east_T, for example, gives north
    /// with useD1 and south without. useD1 is ignored for all other headings, and invalid or random
    /// give invalid.
    /// </summary>
    public static RoadCell.cellDirection getResultDir(RoadCell.cellDirection dir, bool useD1)
    {
        RoadCell.cellDirection resultDir = RoadCell.cellDirection.invalid;
        if (dir == RoadCell.cellDirection.north || dir == RoadCell.cellDirection.east_north || dir == RoadCell.cellDirection.west_north || (dir == RoadCell.cellDirection.east_T && useD1 || dir == RoadCell.cellDirection.west_T && !useD1))
        {
            resultDir = RoadCell.cellDirection.north;
        }
        else if (dir == RoadCell.cellDirection.south || dir == RoadCell.cellDirection.east_south || dir == RoadCell.cellDirection.west_south || (dir == RoadCell.cellDirection.west_T && useD1 || dir == RoadCell.cellDirection.east_T && !useD1))
        {
            resultDir = RoadCell.cellDirection.south;
        }
        else if (dir == RoadCell.cellDirection.east || dir == RoadCell.cellDirection.north_east || dir == RoadCell.cellDirection.south_east || (dir == RoadCell.cellDirection.north_T && useD1 || dir == RoadCell.cellDirection.south_T && !useD1))
        {
            resultDir = RoadCell.cellDirection.east;
        }
        else if (dir == RoadCell.cellDirection.west || dir == RoadCell.cellDirection.north_west || dir == RoadCell.cellDirection.south_west || (dir == RoadCell.cellDirection.south_T && useD1 || dir == RoadCell.cellDirection.north_T && !useD1))
        {
            resultDir = RoadCell.cellDirection.west;
        }
        return resultDir;
    }

    /// <summary>
    /// Entry heading: the first word of an L or T name, or the heading itself for a straight one.
    /// north_east and north_T both give north. assignPrevious and GetRelativeMeshPositionT use it
    /// to read which way a new cell is entered.
    /// </summary>
    public static RoadCell.cellDirection getFirstDir(RoadCell.cellDirection dir)
    {
        RoadCell.cellDirection resultDir = RoadCell.cellDirection.invalid;
        if (dir == RoadCell.cellDirection.north || dir == RoadCell.cellDirection.north_east || dir == RoadCell.cellDirection.north_T || dir == RoadCell.cellDirection.north_west)
        {
            resultDir = RoadCell.cellDirection.north;
        }
        else if (dir == RoadCell.cellDirection.south || dir == RoadCell.cellDirection.south_east || dir == RoadCell.cellDirection.south_T || dir == RoadCell.cellDirection.south_west)
        {
            resultDir = RoadCell.cellDirection.south;
        }
        else if (dir == RoadCell.cellDirection.east || dir == RoadCell.cellDirection.east_north || dir == RoadCell.cellDirection.east_south || dir == RoadCell.cellDirection.east_T)
        {
            resultDir = RoadCell.cellDirection.east;
        }
        else if (dir == RoadCell.cellDirection.west || dir == RoadCell.cellDirection.west_north || dir == RoadCell.cellDirection.west_south || dir == RoadCell.cellDirection.west_T)
        {
            resultDir = RoadCell.cellDirection.west;
        }
        return resultDir;
    }

    /// <summary>
    /// Returns false only for clockwise heading changes: north to east, east to south, south to
    /// west and west to north. These come either from an L heading or from a T paired with that
    /// branch as pendingDir. Everything else returns true, including straight headings, invalid,
    /// and a T whose pendingDir is the other branch or no branch at all.
    /// </summary>
    public static bool IsTurningLeft(RoadCell.cellDirection dir, RoadCell.cellDirection pendingDir)
    {
        if (dir == RoadCell.cellDirection.north_east || dir == RoadCell.cellDirection.east_south || dir == RoadCell.cellDirection.south_west || dir == RoadCell.cellDirection.west_north || (dir == RoadCell.cellDirection.north_T && pendingDir == RoadCell.cellDirection.east || dir == RoadCell.cellDirection.east_T && pendingDir == RoadCell.cellDirection.south || dir == RoadCell.cellDirection.south_T && pendingDir == RoadCell.cellDirection.west || dir == RoadCell.cellDirection.west_T && pendingDir == RoadCell.cellDirection.north))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Links this cell to the cell before it, on the side where previous is left. This cell's
    /// direction must already be set, because the T cases read its entry heading.
    /// </summary>
    private void assignPrevious(RoadCell previous)
    {
        if (previous == null)
        {
            return;
        }

        // Straight and L previous cells are matched by their exit heading. T previous cells are
        // matched by this cell's entry heading from getFirstDir, which must be one of the T's
        // branches. Previous north_T with this cell heading east sets previous.neighbourE to this
        // and this.neighbourW to previous. If nothing matches, for example previous north_T with
        // this cell heading north, no link is made.
        if (previous.direction == RoadCell.cellDirection.north || previous.direction == RoadCell.cellDirection.east_north || previous.direction == RoadCell.cellDirection.west_north || (previous.direction == RoadCell.cellDirection.east_T && getFirstDir(direction) == RoadCell.cellDirection.north || previous.direction == RoadCell.cellDirection.west_T && getFirstDir(direction) == RoadCell.cellDirection.north))
        {
            previous.neighbourN = this;
            this.neighbourS = previous;
        }
        else if (previous.direction == RoadCell.cellDirection.south || previous.direction == RoadCell.cellDirection.east_south || previous.direction == RoadCell.cellDirection.west_south || (previous.direction == RoadCell.cellDirection.east_T && getFirstDir(direction) == RoadCell.cellDirection.south || previous.direction == RoadCell.cellDirection.west_T && getFirstDir(direction) == RoadCell.cellDirection.south))
        {
            previous.neighbourS = this;
            this.neighbourN = previous;
        }
        else if (previous.direction == RoadCell.cellDirection.east || previous.direction == RoadCell.cellDirection.north_east || previous.direction == RoadCell.cellDirection.south_east || (previous.direction == RoadCell.cellDirection.north_T && getFirstDir(direction) == RoadCell.cellDirection.east || previous.direction == RoadCell.cellDirection.south_T && getFirstDir(direction) == RoadCell.cellDirection.east))
        {
            previous.neighbourE = this;
            this.neighbourW = previous;
        }
        else if (previous.direction == RoadCell.cellDirection.west || previous.direction == RoadCell.cellDirection.north_west || previous.direction == RoadCell.cellDirection.south_west || (previous.direction == RoadCell.cellDirection.north_T && getFirstDir(direction) == RoadCell.cellDirection.west || previous.direction == RoadCell.cellDirection.south_T && getFirstDir(direction) == RoadCell.cellDirection.west))
        {
            previous.neighbourW = this;
            this.neighbourE = previous;
        }
    }

    /// <summary>
    /// Only the four straight headings have an opposite here. L, T, invalid and random headings all
    /// return invalid.
    /// </summary>
    public static RoadCell.cellDirection getOppositeDirection(RoadCell.cellDirection dir)
    {
        if (dir == RoadCell.cellDirection.north)
        {
            return RoadCell.cellDirection.south;
        }
        else if (dir == RoadCell.cellDirection.south)
        {
            return RoadCell.cellDirection.north;
        }
        else if (dir == RoadCell.cellDirection.east)
        {
            return RoadCell.cellDirection.west;
        }
        else if (dir == RoadCell.cellDirection.west)
        {
            return RoadCell.cellDirection.east;
        }
        else
        {
            return RoadCell.cellDirection.invalid;
        }
    }

    /// <summary>
    /// Centre of the next cell after c: step from c's centre in the direction given by
    /// GetRelativeMeshPosition(c.direction), by half of each cell's length. With c at the origin
    /// heading north, c.zScale 1 and a next cell of zScale 2, the step is 6 * (0.5 + 1) = 9, giving
    /// (0, 0, 9). For T headings that direction is the entry heading; GetRelativeMeshPositionT
    /// covers the branches.
    /// </summary>
    public static Vector3 GetRelativeMeshPosition(RoadCell c, float zScale = 1f)
    {
        return c.position + RoadCell.GetRelativeMeshPosition(c.direction) * RoadCell._SCALING * (c.zScale * 0.5f + zScale * 0.5f);
    }

    /// <summary>
    /// Stretches every mesh of a tile along z by zScale. The first vertices and the factor are kept
    /// in a MeshVerts on the mesh's object, so a later cut starts again from them and Restore puts
    /// them back.
    /// </summary>
    public static void cutMesh(GameObject tile, float zScale)
    {
        // Passing true includes inactive children, so hidden parts of the tile are stretched too.
        foreach (MeshFilter filter in tile.GetComponentsInChildren<MeshFilter>(true))
        {
            // Filters without a mesh or vertex data are skipped and left unchanged.
            if (filter.mesh == null || filter.mesh.vertices == null)
                continue;
            // The first call on an object stores its vertices as they were. Later calls scale from
            // that stored copy, so cutting with 2 and then with 3 leaves z at 3 times the stored
            // value, not 6.
            MeshVerts saved = filter.GetComponent<MeshVerts>();
            if (saved == null)
            {
                saved = filter.gameObject.AddComponent<MeshVerts>();
                saved.verts = filter.mesh.vertices;
            }
            saved.zScale = zScale;
            // Only z is scaled, and in the mesh's local space, so which world axis stretches
            // depends on how the tile is rotated. A vertex at z = 1.5 moves to 3 with zScale 2; x
            // and y keep their stored values.
            Vector3[] verts = new Vector3[saved.verts.Length];
            for (int n = 0; n < verts.Length; n++)
                verts[n] = new Vector3(saved.verts[n].x, saved.verts[n].y, saved.verts[n].z * zScale);
            filter.mesh.vertices = verts;
        }
    }

    /// <summary>
    /// Centre of a cell that leaves the T cell c through a branch. newCellDir's entry heading picks
    /// the branch, and the step is the same half-length sum as in GetRelativeMeshPosition. With c
    /// north_T at the origin, zScale 1, and a next cell heading east at zScale 1, the result is (6,
    /// 0, 0).
    /// </summary>
    public static Vector3 GetRelativeMeshPositionT(RoadCell c, RoadCell.cellDirection newCellDir, float zScale = 1f)
    {
        Vector3 res = Vector3.zero;

        if (c.direction == RoadCell.cellDirection.north_T && RoadCell.getFirstDir(newCellDir) == RoadCell.cellDirection.east)
        {
            res = c.position + Vector3.right * RoadCell._SCALING * (c.zScale * 0.5f + zScale * 0.5f);
        }
        if (c.direction == RoadCell.cellDirection.north_T && RoadCell.getFirstDir(newCellDir) == RoadCell.cellDirection.west)
        {
            res = c.position + Vector3.left * RoadCell._SCALING * (c.zScale * 0.5f + zScale * 0.5f);
        }
        if (c.direction == RoadCell.cellDirection.south_T && RoadCell.getFirstDir(newCellDir) == RoadCell.cellDirection.east)
        {
            res = c.position + Vector3.right * RoadCell._SCALING * (c.zScale * 0.5f + zScale * 0.5f);
        }
        if (c.direction == RoadCell.cellDirection.south_T && RoadCell.getFirstDir(newCellDir) == RoadCell.cellDirection.west)
        {
            res = c.position + Vector3.left * RoadCell._SCALING * (c.zScale * 0.5f + zScale * 0.5f);
        }
        if (c.direction == RoadCell.cellDirection.east_T && RoadCell.getFirstDir(newCellDir) == RoadCell.cellDirection.north)
        {
            res = c.position + Vector3.forward * RoadCell._SCALING * (c.zScale * 0.5f + zScale * 0.5f);
        }
        if (c.direction == RoadCell.cellDirection.east_T && RoadCell.getFirstDir(newCellDir) == RoadCell.cellDirection.south)
        {
            res = c.position + Vector3.back * RoadCell._SCALING * (c.zScale * 0.5f + zScale * 0.5f);
        }
        if (c.direction == RoadCell.cellDirection.west_T && RoadCell.getFirstDir(newCellDir) == RoadCell.cellDirection.north)
        {
            res = c.position + Vector3.forward * RoadCell._SCALING * (c.zScale * 0.5f + zScale * 0.5f);
        }
        if (c.direction == RoadCell.cellDirection.west_T && RoadCell.getFirstDir(newCellDir) == RoadCell.cellDirection.south)
        {
            res = c.position + Vector3.back * RoadCell._SCALING * (c.zScale * 0.5f + zScale * 0.5f);
        }
        // When no case matches, for example c is not a T or newCellDir is entered heading north
        // from a north_T, the result is Vector3.zero itself, not c.position.
        return res;
    }

    /// <summary>
    /// Unit step toward where the next cell sits. Straight headings use themselves and L headings
    /// their second word, so north_east gives Vector3.right. T headings use their entry heading, so
    /// north_T gives Vector3.forward. invalid and random give zero, which makes the overload above
    /// return c.position.
    /// </summary>
    public static Vector3 GetRelativeMeshPosition(RoadCell.cellDirection d)
    {
        Vector3 vec = Vector3.zero;

        if (d == RoadCell.cellDirection.north)
        {
            vec = Vector3.forward;
        }
        if (d == RoadCell.cellDirection.south)
        {
            vec = Vector3.back;
        }
        if (d == RoadCell.cellDirection.east)
        {
            vec = Vector3.right;
        }
        if (d == RoadCell.cellDirection.west)
        {
            vec = Vector3.left;
        }
        if (d == RoadCell.cellDirection.north_T)
        {
            vec = Vector3.forward;
        }
        if (d == RoadCell.cellDirection.south_T)
        {
            vec = Vector3.back;
        }
        if (d == RoadCell.cellDirection.east_T)
        {
            vec = Vector3.right;
        }
        if (d == RoadCell.cellDirection.west_T)
        {
            vec = Vector3.left;
        }
        if (d == RoadCell.cellDirection.north_east)
        {
            vec = Vector3.right;
        }
        if (d == RoadCell.cellDirection.north_west)
        {
            vec = Vector3.left;
        }
        if (d == RoadCell.cellDirection.south_east)
        {
            vec = Vector3.right;
        }
        if (d == RoadCell.cellDirection.south_west)
        {
            vec = Vector3.left;
        }
        if (d == RoadCell.cellDirection.east_north)
        {
            vec = Vector3.forward;
        }
        if (d == RoadCell.cellDirection.east_south)
        {
            vec = Vector3.back;
        }
        if (d == RoadCell.cellDirection.west_north)
        {
            vec = Vector3.forward;
        }
        if (d == RoadCell.cellDirection.west_south)
        {
            vec = Vector3.back;
        }
        return vec;
    }

    /// <summary>
    /// Yaw a plain I_Tile gets for d. With that type only the four straight headings are listed, so
    /// L and T headings come back as identity.
    /// </summary>
    public static Quaternion GetOrientation(RoadCell.cellDirection d)
    {
        return GetMeshOrientation(d, CellType.I_Tile, RoadThemeSubSet.A);
    }

    /// <summary>
    /// The checks run top to bottom and the first match returns. Any pair not listed returns
    /// identity, which equals the north yaw: for example Opening_Tile, ERROR, an L_Tile with a
    /// straight heading, or I_Tile_Switch outside subset A. subSet is read only for I_Tile_Switch.
    /// </summary>
    public static Quaternion GetMeshOrientation(RoadCell.cellDirection d, CellType t, RoadThemeSubSet subSet)
    {
        if (d == RoadCell.cellDirection.north && t == CellType.I_Tile_TunnelInterior_after)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.north && t == CellType.I_Tile_TunnelInterior_before)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        // For each straight heading, Tunnel_Entrance is turned 180 degrees from Tunnel_Exit;
        // heading north gives 180 and 0.
        if (d == RoadCell.cellDirection.north && t == CellType.I_Tile_Tunnel_Entrance)
        {
            return Quaternion.Euler(0f, 180f, 0f);
        }

        if (d == RoadCell.cellDirection.north && t == CellType.I_Tile_Tunnel_Exit)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.north && t == CellType.I_Tile)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        // On every straight heading, each _R type gets a yaw 180 degrees from its _L partner;
        // heading north gives the L variant 0 and the R variant 180.
        if (d == RoadCell.cellDirection.north && t == CellType.I_Tile_Half_L)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.north && t == CellType.I_Tile_Half_R)
        {
            return Quaternion.Euler(0f, 180f, 0f);
        }

        if (d == RoadCell.cellDirection.north && t == CellType.I_Tile_Half_Front_L)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.north && t == CellType.I_Tile_Half_Front_R)
        {
            return Quaternion.Euler(0f, 180f, 0f);
        }

        if (d == RoadCell.cellDirection.north && t == CellType.I_Tile_Half_Rear_L)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.north && t == CellType.I_Tile_Half_Rear_R)
        {
            return Quaternion.Euler(0f, 180f, 0f);
        }

        if (d == RoadCell.cellDirection.north && t == CellType.I_Tile_Half_Both_L)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.north && t == CellType.I_Tile_Half_Both_R)
        {
            return Quaternion.Euler(0f, 180f, 0f);
        }

        if (d == RoadCell.cellDirection.north && t == CellType.I_Tile_Half_Wide_L)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.north && t == CellType.I_Tile_Half_Wide_R)
        {
            return Quaternion.Euler(0f, 180f, 0f);
        }

        // Broken, Jump, JumpDuck, Duck and the two tunnel interiors use only 0 and 90. South
        // matches north and west matches east, unlike I_Tile, which takes the full compass yaw.
        if (d == RoadCell.cellDirection.north && t == CellType.I_Tile_Broken)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.north && t == CellType.I_Tile_Jump)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.north && t == CellType.I_Tile_JumpDuck)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.north && t == CellType.I_Tile_Duck)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.north && t == CellType.I_Tile_Side_L)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.north && t == CellType.I_Tile_Side_R)
        {
            return Quaternion.Euler(0f, 180f, 0f);
        }

        if (d == RoadCell.cellDirection.north && t == CellType.I_Tile_Half_Mid_L)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.north && t == CellType.I_Tile_Half_Mid_R)
        {
            return Quaternion.Euler(0f, 180f, 0f);
        }


        if (d == RoadCell.cellDirection.south && t == CellType.I_Tile_TunnelInterior_after)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.south && t == CellType.I_Tile_TunnelInterior_before)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.south && t == CellType.I_Tile_Tunnel_Exit)
        {
            return Quaternion.Euler(0f, 180f, 0f);
        }

        if (d == RoadCell.cellDirection.south && t == CellType.I_Tile_Tunnel_Entrance)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        // I_Tile heading south gets 180, the same yaw the progress rotation methods give a south
        // heading.
        if (d == RoadCell.cellDirection.south && t == CellType.I_Tile)
        {
            return Quaternion.Euler(0f, 180f, 0f);
        }

        if (d == RoadCell.cellDirection.south && t == CellType.I_Tile_Half_L)
        {
            return Quaternion.Euler(0f, 180f, 0f);
        }

        if (d == RoadCell.cellDirection.south && t == CellType.I_Tile_Half_R)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.south && t == CellType.I_Tile_Half_Front_L)
        {
            return Quaternion.Euler(0f, 180f, 0f);
        }
        if (d == RoadCell.cellDirection.south && t == CellType.I_Tile_Half_Front_R)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.south && t == CellType.I_Tile_Half_Rear_L)
        {
            return Quaternion.Euler(0f, 180f, 0f);
        }

        if (d == RoadCell.cellDirection.south && t == CellType.I_Tile_Half_Rear_R)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.south && t == CellType.I_Tile_Half_Both_L)
        {
            return Quaternion.Euler(0f, 180f, 0f);
        }

        if (d == RoadCell.cellDirection.south && t == CellType.I_Tile_Half_Both_R)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.south && t == CellType.I_Tile_Half_Wide_L)
        {
            return Quaternion.Euler(0f, 180f, 0f);
        }

        if (d == RoadCell.cellDirection.south && t == CellType.I_Tile_Half_Wide_R)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.south && t == CellType.I_Tile_Broken)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.south && t == CellType.I_Tile_Jump)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.south && t == CellType.I_Tile_JumpDuck)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.south && t == CellType.I_Tile_Duck)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.south && t == CellType.I_Tile_Side_L)
        {
            return Quaternion.Euler(0f, 180f, 0f);
        }

        if (d == RoadCell.cellDirection.south && t == CellType.I_Tile_Side_R)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.south && t == CellType.I_Tile_Half_Mid_L)
        {
            return Quaternion.Euler(0f, 180f, 0f);
        }

        if (d == RoadCell.cellDirection.south && t == CellType.I_Tile_Half_Mid_R)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.east && t == CellType.I_Tile_TunnelInterior_after)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.east && t == CellType.I_Tile_TunnelInterior_before)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.east && t == CellType.I_Tile_Tunnel_Exit)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.east && t == CellType.I_Tile_Tunnel_Entrance)
        {
            return Quaternion.Euler(0f, 270f, 0f);
        }

        if (d == RoadCell.cellDirection.east && t == CellType.I_Tile)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.east && t == CellType.I_Tile_Half_L)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.east && t == CellType.I_Tile_Half_R)
        {
            return Quaternion.Euler(0f, 270f, 0f);
        }

        if (d == RoadCell.cellDirection.east && t == CellType.I_Tile_Half_Front_L)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.east && t == CellType.I_Tile_Half_Front_R)
        {
            return Quaternion.Euler(0f, 270f, 0f);
        }

        if (d == RoadCell.cellDirection.east && t == CellType.I_Tile_Half_Rear_L)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.east && t == CellType.I_Tile_Half_Rear_R)
        {
            return Quaternion.Euler(0f, 270f, 0f);
        }

        if (d == RoadCell.cellDirection.east && t == CellType.I_Tile_Half_Both_L)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.east && t == CellType.I_Tile_Half_Both_R)
        {
            return Quaternion.Euler(0f, 270f, 0f);
        }

        if (d == RoadCell.cellDirection.east && t == CellType.I_Tile_Half_Wide_L)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.east && t == CellType.I_Tile_Half_Wide_R)
        {
            return Quaternion.Euler(0f, 270f, 0f);
        }

        if (d == RoadCell.cellDirection.east && t == CellType.I_Tile_Broken)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.east && t == CellType.I_Tile_Jump)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.east && t == CellType.I_Tile_JumpDuck)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.east && t == CellType.I_Tile_Duck)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.east && t == CellType.I_Tile_Side_L)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.east && t == CellType.I_Tile_Side_R)
        {
            return Quaternion.Euler(0f, 270f, 0f);
        }

        if (d == RoadCell.cellDirection.east && t == CellType.I_Tile_Half_Mid_L)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.east && t == CellType.I_Tile_Half_Mid_R)
        {
            return Quaternion.Euler(0f, 270f, 0f);
        }

        if (d == RoadCell.cellDirection.west && t == CellType.I_Tile_TunnelInterior_after)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.west && t == CellType.I_Tile_TunnelInterior_before)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.west && t == CellType.I_Tile_Tunnel_Exit)
        {
            return Quaternion.Euler(0f, 270f, 0f);
        }

        if (d == RoadCell.cellDirection.west && t == CellType.I_Tile_Tunnel_Entrance)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.west && t == CellType.I_Tile)
        {
            return Quaternion.Euler(0f, 270f, 0f);
        }

        if (d == RoadCell.cellDirection.west && t == CellType.I_Tile_Half_L)
        {
            return Quaternion.Euler(0f, 270f, 0f);
        }

        if (d == RoadCell.cellDirection.west && t == CellType.I_Tile_Half_R)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.west && t == CellType.I_Tile_Half_Front_L)
        {
            return Quaternion.Euler(0f, 270f, 0f);
        }

        if (d == RoadCell.cellDirection.west && t == CellType.I_Tile_Half_Front_R)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.west && t == CellType.I_Tile_Half_Rear_L)
        {
            return Quaternion.Euler(0f, 270f, 0f);
        }

        if (d == RoadCell.cellDirection.west && t == CellType.I_Tile_Half_Rear_R)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.west && t == CellType.I_Tile_Half_Both_L)
        {
            return Quaternion.Euler(0f, 270f, 0f);
        }

        if (d == RoadCell.cellDirection.west && t == CellType.I_Tile_Half_Both_R)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.west && t == CellType.I_Tile_Half_Wide_L)
        {
            return Quaternion.Euler(0f, 270f, 0f);
        }

        if (d == RoadCell.cellDirection.west && t == CellType.I_Tile_Half_Wide_R)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.west && t == CellType.I_Tile_Broken)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.west && t == CellType.I_Tile_Jump)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.west && t == CellType.I_Tile_JumpDuck)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.west && t == CellType.I_Tile_Duck)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.west && t == CellType.I_Tile_Side_L)
        {
            return Quaternion.Euler(0f, 270f, 0f);
        }

        if (d == RoadCell.cellDirection.west && t == CellType.I_Tile_Side_R)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.west && t == CellType.I_Tile_Half_Mid_L)
        {
            return Quaternion.Euler(0f, 270f, 0f);
        }

        if (d == RoadCell.cellDirection.west && t == CellType.I_Tile_Half_Mid_R)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        // L corners that open onto the same two sides share a yaw. north_west, entered from the
        // south side and left by the west, and east_south, entered from the west side and left by
        // the south, both give 180; ne and ws share 90, en and sw share 270, se and wn share 0.
        if (d == RoadCell.cellDirection.north_east && t == CellType.L_Tile)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        if (d == RoadCell.cellDirection.north_west && t == CellType.L_Tile)
        {
            return Quaternion.Euler(0f, 180f, 0f);
        }

        if (d == RoadCell.cellDirection.east_north && t == CellType.L_Tile)
        {
            return Quaternion.Euler(0f, 270f, 0f);
        }

        if (d == RoadCell.cellDirection.east_south && t == CellType.L_Tile)
        {
            return Quaternion.Euler(0f, 180f, 0f);
        }

        if (d == RoadCell.cellDirection.south_east && t == CellType.L_Tile)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.south_west && t == CellType.L_Tile)
        {
            return Quaternion.Euler(0f, 270f, 0f);
        }

        if (d == RoadCell.cellDirection.west_north && t == CellType.L_Tile)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.west_south && t == CellType.L_Tile)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        // T junction yaws: north_T 180, south_T 0, east_T 270, west_T 90.
        if (d == RoadCell.cellDirection.north_T && t == CellType.T_Tile)
        {
            return Quaternion.Euler(0f, 180f, 0f);
        }

        if (d == RoadCell.cellDirection.south_T && t == CellType.T_Tile)
        {
            return Quaternion.Euler(0f, 0f, 0f);
        }

        if (d == RoadCell.cellDirection.east_T && t == CellType.T_Tile)
        {
            return Quaternion.Euler(0f, 270f, 0f);
        }

        if (d == RoadCell.cellDirection.west_T && t == CellType.T_Tile)
        {
            return Quaternion.Euler(0f, 90f, 0f);
        }

        // No earlier check tests I_Tile_Switch, so its position at the end does not change any
        // result.
        if (t == CellType.I_Tile_Switch)
        {
            if (d == RoadCell.cellDirection.north && subSet == RoadThemeSubSet.A)
            {
                return Quaternion.Euler(0f, 0f, 0f);
            }

            if (d == RoadCell.cellDirection.south && subSet == RoadThemeSubSet.A)
            {
                return Quaternion.Euler(0f, 180f, 0f);
            }

            if (d == RoadCell.cellDirection.east && subSet == RoadThemeSubSet.A)
            {
                return Quaternion.Euler(0f, 90f, 0f);
            }

            if (d == RoadCell.cellDirection.west && subSet == RoadThemeSubSet.A)
            {
                return Quaternion.Euler(0f, 270f, 0f);
            }
        }

        return Quaternion.identity;
    }

    // Get valid pos for deco object on road cell
    public static Vector3 getValidDecoPos(RoadCell cell)
    {
        Vector3 retPos = Vector3.zero;
        // One draw from Random.Range(0f, 1f) picks between two candidate sides, and values below
        // 0.5 take the first. Straight cells get one of the two sides across the heading. L and T
        // cells get a side where the road does not open: north_east, entered from the south and
        // left to the east, offers north or west, and north_T offers only north.
        float side = Random.Range(0f, 1f);

        if (cell.direction == RoadCell.cellDirection.north)
        {
            retPos = side < 0.5f ? Vector3.left : Vector3.right;
        }
        if (cell.direction == RoadCell.cellDirection.south)
        {
            retPos = side < 0.5f ? Vector3.left : Vector3.right;
        }
        if (cell.direction == RoadCell.cellDirection.east)
        {
            retPos = side < 0.5f ? Vector3.forward : Vector3.back;
        }
        if (cell.direction == RoadCell.cellDirection.west)
        {
            retPos = side < 0.5f ? Vector3.forward : Vector3.back;
        }
        // T cells have a single candidate, so the random draw is ignored for them.
        if (cell.direction == RoadCell.cellDirection.north_T)
        {
            retPos = Vector3.forward;
        }
        if (cell.direction == RoadCell.cellDirection.south_T)
        {
            retPos = Vector3.back;
        }
        if (cell.direction == RoadCell.cellDirection.east_T)
        {
            retPos = Vector3.right;
        }
        if (cell.direction == RoadCell.cellDirection.west_T)
        {
            retPos = Vector3.left;
        }
        if (cell.direction == RoadCell.cellDirection.north_east)
        {
            retPos = side < 0.5f ? Vector3.forward : Vector3.left;
        }
        if (cell.direction == RoadCell.cellDirection.north_west)
        {
            retPos = side < 0.5f ? Vector3.forward : Vector3.right;
        }
        if (cell.direction == RoadCell.cellDirection.south_east)
        {
            retPos = side < 0.5f ? Vector3.back : Vector3.left;
        }
        if (cell.direction == RoadCell.cellDirection.south_west)
        {
            retPos = side < 0.5f ? Vector3.back : Vector3.right;
        }
        if (cell.direction == RoadCell.cellDirection.east_north)
        {
            retPos = side < 0.5f ? Vector3.back : Vector3.right;
        }
        if (cell.direction == RoadCell.cellDirection.east_south)
        {
            retPos = side < 0.5f ? Vector3.forward : Vector3.right;
        }
        if (cell.direction == RoadCell.cellDirection.west_north)
        {
            retPos = side < 0.5f ? Vector3.back : Vector3.left;
        }
        if (cell.direction == RoadCell.cellDirection.west_south)
        {
            retPos = side < 0.5f ? Vector3.forward : Vector3.left;
        }

        // Scale up
        retPos *= 4.5f;
        // The result is an offset from the cell centre, not a world position. 4.5 is 1.5 times the
        // half-length of 3 that a cell has at zScale 1. invalid and random headings return zero,
        // though a random draw has still been made.
        return retPos;
    }

    // Get valid direction for deco object on road cell
    public static Vector3 getValidDecoDirection(RoadCell cell)
    {
        // Same side table as getValidDecoPos, but at unit length. It makes its own random draw, so
        // calling both methods for one decoration can give a direction on the other side from the
        // position.
        Vector3 retPos = Vector3.zero;
        float side = Random.Range(0f, 1f);

        if (cell.direction == RoadCell.cellDirection.north)
        {
            retPos = side < 0.5f ? Vector3.left : Vector3.right;
        }
        if (cell.direction == RoadCell.cellDirection.south)
        {
            retPos = side < 0.5f ? Vector3.left : Vector3.right;
        }
        if (cell.direction == RoadCell.cellDirection.east)
        {
            retPos = side < 0.5f ? Vector3.forward : Vector3.back;
        }
        if (cell.direction == RoadCell.cellDirection.west)
        {
            retPos = side < 0.5f ? Vector3.forward : Vector3.back;
        }
        if (cell.direction == RoadCell.cellDirection.north_T)
        {
            retPos = Vector3.forward;
        }
        if (cell.direction == RoadCell.cellDirection.south_T)
        {
            retPos = Vector3.back;
        }
        if (cell.direction == RoadCell.cellDirection.east_T)
        {
            retPos = Vector3.right;
        }
        if (cell.direction == RoadCell.cellDirection.west_T)
        {
            retPos = Vector3.left;
        }
        if (cell.direction == RoadCell.cellDirection.north_east)
        {
            retPos = side < 0.5f ? Vector3.forward : Vector3.left;
        }
        if (cell.direction == RoadCell.cellDirection.north_west)
        {
            retPos = side < 0.5f ? Vector3.forward : Vector3.right;
        }
        if (cell.direction == RoadCell.cellDirection.south_east)
        {
            retPos = side < 0.5f ? Vector3.back : Vector3.left;
        }
        if (cell.direction == RoadCell.cellDirection.south_west)
        {
            retPos = side < 0.5f ? Vector3.back : Vector3.right;
        }
        if (cell.direction == RoadCell.cellDirection.east_north)
        {
            retPos = side < 0.5f ? Vector3.back : Vector3.right;
        }
        if (cell.direction == RoadCell.cellDirection.east_south)
        {
            retPos = side < 0.5f ? Vector3.forward : Vector3.right;
        }
        if (cell.direction == RoadCell.cellDirection.west_north)
        {
            retPos = side < 0.5f ? Vector3.back : Vector3.left;
        }
        if (cell.direction == RoadCell.cellDirection.west_south)
        {
            retPos = side < 0.5f ? Vector3.forward : Vector3.left;
        }
        return retPos;
    }

    /// <summary>
    /// True only for L_Tile and T_Tile, the same two types isValidTurnDirection tests inline.
    /// </summary>
    public static bool IsTurn(RoadCell.CellType type)
    {
        switch (type)
        {
            case RoadCell.CellType.L_Tile:
            case RoadCell.CellType.T_Tile:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Includes the L and T turns and I_Tile_Switch alongside the jump, duck, broken, half and side
    /// types. Excludes I_Tile, the four tunnel types, ERROR and Opening_Tile.
    /// </summary>
    public static bool IsObstacle(RoadCell.CellType type)
    {
        switch (type)
        {
            case RoadCell.CellType.I_Tile_Jump:
            case RoadCell.CellType.I_Tile_Duck:
            case RoadCell.CellType.L_Tile:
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
            case RoadCell.CellType.T_Tile:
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
    /// Only the Front, Rear, Both, Wide and Mid halves count here; plain I_Tile_Half_L and
    /// I_Tile_Half_R return false even though IsObstacle accepts them.
    /// </summary>
    public static bool IsHalfType(RoadCell.CellType type)
    {
        switch (type)
        {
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
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Exactly IsObstacle's list plus I_Tile; tunnel pieces, ERROR and Opening_Tile return false.
    /// </summary>
    public static bool IsGameplayCell(RoadCell.CellType type)
    {
        switch (type)
        {
            case RoadCell.CellType.I_Tile:
            case RoadCell.CellType.I_Tile_Jump:
            case RoadCell.CellType.I_Tile_Duck:
            case RoadCell.CellType.L_Tile:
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
            case RoadCell.CellType.T_Tile:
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
    /// Switch and Broken count as jump tiles along with Jump and JumpDuck. JumpDuck also passes
    /// IsDuckTile, so one type can pass both tests.
    /// </summary>
    public static bool IsJumpTile(RoadCell.CellType type)
    {
        return ((type == RoadCell.CellType.I_Tile_Jump)
         || (type == RoadCell.CellType.I_Tile_JumpDuck)
         || (type == RoadCell.CellType.I_Tile_Switch)
         || (type == RoadCell.CellType.I_Tile_Broken));
    }

    /// <summary>
    /// True for Duck and JumpDuck only; Switch and Broken are jump tiles but not duck tiles.
    /// </summary>
    public static bool IsDuckTile(RoadCell.CellType type)
    {
        return ((type == RoadCell.CellType.I_Tile_Duck)
         || (type == RoadCell.CellType.I_Tile_JumpDuck));
    }

    /// <summary>
    /// This is the cell length in world units, which the progress-position spans use too.
    /// </summary>
    public const float _SCALING = 6f;

    // Coin rows as ints, in TileRow's order.
    public const int ROW_RIGHT = (int)TileRow.Right, ROW_MIDDLE = (int)TileRow.Middle, ROW_LEFT = (int)TileRow.Left;
}
