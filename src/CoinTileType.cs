/// <summary>
/// The coin tile prefab placed on a road cell (CoinTiles/Coin_I, Coin_I_Jump, Coin_Half_S, Coin_L,
/// Coin_T).
/// </summary>
[System.Serializable]
public enum CoinTileType
{
	I,
	I_Jump,
	Half_S,
	L,
	T,
}
