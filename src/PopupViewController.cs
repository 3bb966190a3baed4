/*
 * Copies MenuController's popup text and title into its labels on push or reopen, which is how
 * each queued popup reaches the labels.
 */
using UnityEngine;

public class PopupViewController : MonoBehaviour
{
	public UILabel textLabel;
	public UILabel titleLabel;

	private void ev_viewAdded(UIViewType t) {
		if(t == UIViewType.Popup) {
			textLabel.text = MenuController.GetInstance().popupText;
			titleLabel.text = MenuController.GetInstance().popupTitle;
		}	
	}

	void Awake() {
		MenuController.OnViewAdded += ev_viewAdded;
		MenuController.OnViewOpened += ev_viewAdded;
	}

	void OnDestroy() {
		MenuController.OnViewAdded -= ev_viewAdded;
		MenuController.OnViewOpened -= ev_viewAdded;
	}
}
