/*
 * Fills the mail popup with the current mail's title, message, reward icon and a "+count" label
 * whenever the MailPopup view is added or reopened.
 */
using UnityEngine;

public class ImageConfirmViewController : MonoBehaviour {
	public UILabel lebelTitle;
	public UILabel lebelMessage;
	public UILabel lebelCount;
	public UISprite infoTexture;
	
	void ev_viewAdd(UIViewType obj)
	{
		if(obj == UIViewType.MailPopup)
		{
			setTexture(obj);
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
	private void setTexture(UIViewType obj)
	{
		if(obj == UIViewType.MailPopup)
		{
			Mail mail = MailController.getInstance().getCurrentMail();
			lebelTitle.text = mail.Title;
			lebelMessage.text = mail.Message;
			// Unrecognised reward types clear both the icon and the count.
			switch(mail.RewardType)
			{
			case RewardType.Gem :infoTexture.spriteName = "ui_icon_gem";lebelCount.text = "+"+mail.RewardCount; break;
			case RewardType.Gold :infoTexture.spriteName = "ui_icon_coin";lebelCount.text = "+"+mail.RewardCount; break;
			case RewardType.Life :infoTexture.spriteName = "ui_icon_energy_on";lebelCount.text = "+"+mail.RewardCount; break;
			case RewardType.Gift :infoTexture.spriteName = "ui_gift_box3";lebelCount.text = "+"+mail.RewardCount; break;
			default :infoTexture.spriteName = string.Empty;lebelCount.text = string.Empty; break;
			}
		}
	}
}
