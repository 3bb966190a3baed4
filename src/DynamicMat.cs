/*
 * Serializable holder pairing one renderer with normal, invisible and wing materials.
 */
using UnityEngine;

[System.Serializable]
public class DynamicMat {

	public Renderer renderer;
	public Material matNormal;
	public Material matInvisible;

	public Material matWing;
}
