/*
 * Points a render camera at one preset character per id and puts that character into render mode
 * playing its idle animation. Entries pair an id with a character and a camera point.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Serializable so the entries list can be edited in the inspector.
/// </summary>
[Serializable()]
public class RenderCharacterEntry {
	public string characterID;
	public PlayerController character;
	public Transform camPt;
}

public class RenderCharacterController : MonoBehaviour {

	private static RenderCharacterController _instance;

	public List<RenderCharacterEntry> entries;
	public Camera renderCamera;

	/// <summary>
	/// Returns null before Awake has run, because no scene lookup is done.
	/// </summary>
	public static RenderCharacterController GetInstance() {
		return _instance;
	}

	void Awake() {
		_instance = this;
	}

	/// <summary>
	/// Takes the first entry whose id matches, and returns without change for an unknown id. The
	/// camera copies the entry point's position and rotation, then the character gets render mode,
	/// animation on, wings off and its idle animation.
	/// </summary>
	public void selectCharacter(string id) {
		RenderCharacterEntry entry = entries.Find((RenderCharacterEntry obj)=> {
			if(obj.characterID == id) {
				return true;
			}
			return false;
		});
		if(entry == null) {
			return;
		}
		renderCamera.transform.position = entry.camPt.position;
		renderCamera.transform.rotation = entry.camPt.rotation;

		entry.character.isRenderCharacter = true;
		(entry.character.GetComponent<Animation>()).enabled = true;
		entry.character.enableWings(false);

		entry.character.playDefaultIdleAnimation();
	}
}
