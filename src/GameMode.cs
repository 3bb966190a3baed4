/// <summary>
/// How the current run is played. Normal (0) is a stage of the stage select.
/// </summary>
public enum GameMode
{
	Normal,
	Tutorial,
	Guest,
	Propellor,
}
