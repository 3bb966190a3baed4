/*
 * Editor context-menu commands that activate or deactivate the game object of each entry in
 * components.
 */
using UnityEngine;

public class UIContainer : MonoBehaviour {
	public UIViewComponent[] components;
	[ContextMenu("Enable All")]
	void enableAll(){
		// A null array or null entry throws and stops the loop partway.
		for (int i = 0; i < components.Length; i++) {
				components[i].gameObject.SetActive(true);
		}
	}
	[ContextMenu("Disable All")]
	void disableAll(){
		for (int i = 0; i < components.Length; i++) {
			components[i].gameObject.SetActive(false);
		}
	}
}
