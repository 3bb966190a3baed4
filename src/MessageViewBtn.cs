/*
 * Forwards a click to its MessageViewController along with this button's type.
 */
using UnityEngine;

public class MessageViewBtn : MonoBehaviour {
	public MessageViewController messageViewController;
	public MessageViewBtnType btnType;
	
	void OnClick() {
		messageViewController.viewBtnOnClick(btnType);
	}
}
