/*
 * Fills the level-up popup with reward amounts and replays its entrance tweens each time it is
 * enabled.
 */
using UnityEngine;
using System.Collections;

public class LvlPopupViewController : MonoBehaviour {

	public UILabel goldLabel;
	public UILabel gemLabel;
	public UIPlayTween playTween;
	
	void Awake () {
		UserController.OnLvlUpReward += ev_onLvl;
		MenuController.OnViewAdded += ev_view;
	}
	
	void OnDestroy() {
		UserController.OnLvlUpReward -= ev_onLvl;
		MenuController.OnViewAdded -= ev_view;
	}
	
	/// <summary>
	/// The amounts arrive from UserController's level-up event, possibly while the popup is hidden.
	/// </summary>
	void ev_onLvl(int gold, int gems) {
		goldLabel.text = gold.ToString();
		gemLabel.text = gems.ToString();
	}
	
	void ev_view(UIViewType obj) {
		if(obj == UIViewType.Lvl_popup) {
		
		}
	}
	
	void OnEnable() {
		var tweens = GetComponentsInChildren<UITweener>();
		
		foreach(var t in tweens) {
			// Only tweens in group 0 are rewound.
			if(t.tweenGroup == 0) {
				t.ResetToBeginning();
			}
		}
		
		StartCoroutine(animate());
	}
	
	IEnumerator animate() {
		// The play tween starts half a second after enabling.
		yield return new WaitForSeconds(0.5f);
		playTween.Play(true);
	}
}
