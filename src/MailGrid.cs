/*
 * Shows one mail row. updateInfo picks an icon and a "+count" label from the mail's reward type. A
 * click opens a MailPopup confirm dialog, and on OK the reward is granted, the mail is removed and
 * a sound plays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MailGrid : MonoBehaviour {
	
    public int id;

    public UILabel lebelReward;
    public UILabel lebelTime;
	public UISprite spriteReward;
	
	public void updateInfo(int id)
    {
        this.id = id;
		Mail mail = MailController.getInstance().getMail(id);
		lebelTime.text = mail.ReceiveDateString;
		
		// For example, a Gold mail with RewardCount 50 shows the coin icon and "+50". Any other
		// type shows the envelope icon with empty text.
		switch(mail.RewardType)
		{
			case RewardType.Gem:
				spriteReward.spriteName = "ui_icon_gem";
				lebelReward.text = "+" + mail.RewardCount;
				break;
			case RewardType.Gold:
				spriteReward.spriteName = "ui_icon_coin";
				lebelReward.text = "+" + mail.RewardCount;
				break;
			case RewardType.Life:
				spriteReward.spriteName = "ui_icon_energy_on";
				lebelReward.text = "+" + mail.RewardCount;
				break;
			case RewardType.Gift:
				spriteReward.spriteName = "ui_gift_box3";
				lebelReward.text = "+" + mail.RewardCount;
				break;
			default:
				spriteReward.spriteName = "ui_btn_graphics_envelope";
				lebelReward.text = string.Empty;
				break;
		}
    }

    public void onButtonClick()
    {
		// The id is stored as the current mail before the dialog opens.
		MailController.getInstance().currentMailIndex = id;
		StartCoroutine(showMailDetail());
    }
	
	
	IEnumerator showMailDetail() {
		yield return StartCoroutine(MenuController.GetInstance().ShowConfirmDialog(string.Empty, Localization.instance.Get("OK"), Localization.instance.Get("cancel"), Localization.instance.Get("mails"), UIViewType.MailPopup));

		// The mail is looked up again by id once the dialog returns. A reward type outside the
		// four handled ones grants nothing, yet the mail is still removed.
		if(MenuController.GetInstance().confirmResponse) {
			Mail mail = MailController.getInstance().getMail(id);
			if(mail.RewardType == RewardType.Gem)
			{
				UserController.getInstance().addGem(mail.RewardCount);
			}
			else if(mail.RewardType == RewardType.Gold)
			{
				UserController.getInstance().addGold(mail.RewardCount);
			}
			else if(mail.RewardType == RewardType.Life)
			{
				UserController.getInstance().Life += mail.RewardCount;
			}
			else if(mail.RewardType == RewardType.Gift)
			{
				GiftController.getInstance().addGift(mail.RewardCount);
			}
			
			MailController.getInstance().removeMail(mail);

			AudioController.GetInstance().PlaySE("ui_upgrade");
		}
	}
}
