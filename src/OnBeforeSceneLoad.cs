/// <summary>
/// Raised just before a level load starts, so objects that live on across loads can clear what
/// belongs to the old scene.
/// </summary>
public static class OnBeforeSceneLoad
{
	public static System.Action Activate;
}
