/*
 * Serializable data for road generation: a queue entry pairing a cell type with a count and a
 * Z-scale flag, and controller settings with defaults.
 */
using System;
using UnityEngine;

[Serializable]
public class RoadCreationQueueItem
{
	public RoadCell.CellType	type;
	public int					quantity;
	public bool					enableZScale;

	/// <summary>
	/// Leaves type at its zero value, quantity at 0 and Z scaling off.
	/// </summary>
	public
	RoadCreationQueueItem()
	{}

	/// <summary>
	/// With enableZScale omitted, passing a type and 4 gives quantity 4 with Z scaling off.
	/// </summary>
	public
	RoadCreationQueueItem( RoadCell.CellType _cellType, int _quantity, bool _enableZScale = false )
	{
		type			= _cellType;
		quantity		= _quantity;
		enableZScale	= _enableZScale;
	}
}

[Serializable]
public class RoadControllerConfig
{
	public bool			alwaysITilesBetweenObstacles;
	public bool			doubleHalfTileLength;

	/// <summary>
	/// This has no initializer, so it starts at 0, and the two flags above start false.
	/// </summary>
	public float		numITilesAfterLTime;

	// interior tiles
	public int			numITilesInteriorBefore = 11;
	public int			numITilesInteriorAfter = 12;

	public int			numITilesAfterTunnel			= 10;
	public int			numITilesAfterL					= 5;
	public int			numITilesAfterRandI				= 3;

	public int			poolInstanceCount_I				= 18;
	public int			poolInstanceCount_Interior		= 8;
	public int			poolInstanceCount				= 5;

	public int			initTileCount_tutorial			= 3;
	public int			initTileCount					= 10;
	public int			initITileCount					= 3;

	public int			randomCellRetries				= 5;

	public string		themeResPath					= "Themes/";

	public int			minTilesPerL					= 5;

	public int			randZRolls						= 3;

	public int			minCellVisitedBeforeRelease		= 5;
}
