/*
 * Fills the pause screen's stage label, mission text and mission-complete sprite from the stage
 * info controller each time the Pause view is pushed.
 */
using UnityEngine;

public class PauseViewController : MonoBehaviour {

	public UILabel stageLbl;

	public UILabel missionDesc;
	public UISprite missionSpr;
	
	private void ev_viewAdded(UIViewType t) {
		if(t == UIViewType.Pause) {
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
		stageLbl.text = "关卡" + ValrelioStageInfoController.GetInstance().getCurStage();
    	missionDesc.text = ValrelioStageInfoController.GetInstance().getCurValrelioStageMissionDes();
    	// The sprite shows when the stage was cleared before or the mission progress has reached
    	// 1.
    	missionSpr.enabled = (ValrelioStageInfoController.GetInstance().getCurValrelioStageInfo().mbClear || ValrelioStageInfoController.GetInstance().missionProgress() >= 1f);
	}
}
