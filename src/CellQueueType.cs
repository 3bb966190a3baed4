/// <summary>
/// Index of one of RoadController's three cell queues (0..2): the main road and the two branches
/// of a T tile. Active, Standby and Inactive are other names for the same three slots.
/// </summary>
public enum CellQueueType
{
	Main = 0,
	T_1 = 1,
	T_2 = 2,

	Active = Main,
	Standby = T_1,
	Inactive = T_2,
}
