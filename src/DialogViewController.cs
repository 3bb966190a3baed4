/*
 * Copies MenuController's dialog text, title and button caption into the labels whenever the
 * Dialog view is added or reopened; Awake subscribes and OnDestroy unsubscribes.
 */
using UnityEngine;

public class DialogViewController : MonoBehaviour {
	
	public UILabel textLabel;
	public UILabel titleLabel;
	public UILabel btnLabel;
	
	void ev_viewAdd(UIViewType t)
	{
		if(t == UIViewType.Dialog)
		{
			textLabel.text = MenuController.GetInstance().dialogText;
			titleLabel.text = MenuController.GetInstance().dialogTitle;
			btnLabel.text = MenuController.GetInstance().dialogPositive;
		
		}
	}
	
	void Awake ()
	{
		MenuController.OnViewAdded += ev_viewAdd;
		MenuController.OnViewOpened += ev_viewAdd;
	}
	
	void OnDestroy()
	{
		MenuController.OnViewAdded -= ev_viewAdd;
		MenuController.OnViewOpened -= ev_viewAdd;
	}
}
