/*
 * Refreshes the stage-select buttons from each stage's lock state whenever the Stage_select view
 * is added. Awake subscribes to MenuController.OnViewAdded and OnDestroy unsubscribes. setElements
 * then switches each Btn_n's sprite, color, scale effect, collider and label.
 */
using System.Collections.Generic;
using UnityEngine;

public class ValrelioStageSelectViewController : MonoBehaviour {
	public Transform btnParent;
	private string btnLockedSpriteName = "ui_map_btn_locked";
	private string btnUnlockedSpriteName = "ui_map_btn_available";

	private void ev_viewAdded(UIViewType obj) {
		if (obj == UIViewType.Stage_select) {
			setElements();
		}
	}

	private void Awake() {
		MenuController.OnViewAdded += ev_viewAdded;
	}

	private void OnDestroy() {
		MenuController.OnViewAdded -= ev_viewAdded;
	}

	private void setElements() {
		List<ValrelioStageInfo> stageInfoList = ValrelioStageInfoController.GetInstance().getAllValrelioStageInfo();
		for (int i = 0; i < stageInfoList.Count; i++) {
			// List index 0 maps to child Btn_1. A stage with no matching child is skipped.
			Transform stageBtn = btnParent.FindChild("Btn_" + (i + 1));
			if (stageBtn != null) {
				// Passing true includes inactive labels, which is needed because a locked refresh
				// deactivates the label. A button with no label throws here.
				UILabel stageLabel = stageBtn.GetComponentsInChildren<UILabel>(true)[0];
				if (!stageInfoList[i].mbLock) {
					stageBtn.GetComponent<UISprite>().spriteName = btnUnlockedSpriteName;
					stageBtn.GetComponent<UIButton>().UpdateColor(true, true);
					stageBtn.GetComponent<UIButtonScale>().enabled = true;
					stageBtn.GetComponent<Collider>().enabled = true;
					stageLabel.cachedGameObject.SetActive(true);
				} else {
					stageBtn.GetComponent<UISprite>().spriteName = btnLockedSpriteName;
					stageBtn.GetComponent<UIButton>().UpdateColor(false, true);
					stageBtn.GetComponent<UIButtonScale>().enabled = false;
					// With the collider disabled, the locked button no longer receives clicks.
					stageBtn.GetComponent<Collider>().enabled = false;
					stageLabel.cachedGameObject.SetActive(false);
				}
			}
		}
	}
}
