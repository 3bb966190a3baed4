/*
 * Calls setElements whenever Result_clear is pushed, and setElements has an empty body.
 */
using UnityEngine;

public class ResultClearViewController : MonoBehaviour {

	public UILabel missionDesc;
	public UILabel gemMsg;
	
	void ev_viewAdded(UIViewType t) {
		if(t == UIViewType.Result_clear) {
			setElements();
		}	
	}

	void Awake() {
		MenuController.OnViewAdded += ev_viewAdded;
	}

	void OnDestroy() {
		MenuController.OnViewAdded -= ev_viewAdded;
	}

	private void setElements() {
	}
}
