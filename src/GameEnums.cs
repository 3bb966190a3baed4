/// <summary>
/// Declares the mission kinds, the two road theme subsets and the three tile rows as enums whose
/// members take implicit values from zero.
/// </summary>
public enum MissionType
{
    Tutorial,
    Time,
    Distance,
    Score,
    Coin_y,
    Coin_r,
    Coin_b,
    Boost,
    Invisibility,
    Magnet,
    Boost_time,
    Boost_distance,
    Boost_coin_y,
    Boost_coin_r,
    Boost_coin_b,
    Invisibility_time,
    Invisibility_distance,
    Invisibility_coin_y,
    Invisibility_coin_r,
    Invisibility_coin_b,
    Magnet_time,
    Magnet_distance,
    Magnet_coin_y,
    Magnet_coin_r,
    Magnet_coin_b,
}

public enum RoadThemeSubSet
{
    A,
    B,
}

/// <summary>
/// The attribute marks the enum for serialization; the members take the values Right = 0, Middle =
/// 1 and Left = 2.
/// </summary>
[System.Serializable]
public enum TileRow
{
    Right,
    Middle,
    Left,
}
