/*
 * Data-only component bundling a theme's name, mesh path, camera particles, skybox texture, music
 * name, floor material, floor visibility and fog colour for other code to read.
 */
using UnityEngine;

public class RoadTheme : MonoBehaviour {
	public string themeName;
	public string meshPath;
	public GameObject particlesOnCam;
	public Texture t_skybox;
	public string BGM;
	public Material floorMaterial;
	public bool showFloor = true;
	public Color fogColor;
}
