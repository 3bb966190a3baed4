/*
 * Holds inspector-set coin settings: the resource folder and pool sizes for coin tiles, plus
 * entries pairing a tile prefab type with its authored row.
 */
using System;
using UnityEngine;

[Serializable]
public class CoinsControllerConfig
{
    public string cointileResPath = "CoinTiles/";
    
	public int poolInstanceCountI = 10;
    public int poolInstanceCount = 2;
}

[Serializable]
public class CoinTileEntry
{
    public CoinTileType prefabType;
    public TileRow row;
    public CoinTileEntry()
    { }
}
