/*
 * Copies MenuController's popup text, title and sprite name into its widgets whenever
 * Picture_popup is pushed or reopened.
 */
using UnityEngine;

public class PicturePopupViewController : MonoBehaviour
{
	public UILabel textLabel;
	public UILabel titleLabel;
	public UISprite pictureSpr;

	private void ev_viewAdded(UIViewType t) {
		if(t == UIViewType.Picture_popup) {
			textLabel.text = MenuController.GetInstance().popupText;
			titleLabel.text = MenuController.GetInstance().popupTitle;
			pictureSpr.spriteName = MenuController.GetInstance().popupSpriteName;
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
