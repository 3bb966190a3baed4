/*
 * Fills one daily mission row: updateInfo stores the id and shows the mission's description,
 * progress as done/total, reward count, reward icon and clear mark.
 */
using UnityEngine;

public class DailyMissionGrid : MonoBehaviour {
	
	public int id;
	public UILabel labelName;
	public UILabel labelDescribe;
	public UILabel labelProgress;
	public UILabel labelReward;
	public UISprite spriteReward;
	public UISprite spriteClear;
	
	public  void updateInfo(int id)
	{
		this.id = id;
		DailyMission dm = DailyMissionController.getInstance ().getDailyMission (id);
		
		// The name is a fixed literal prefix followed by the id.
		labelName.text = "每日任务" + id;
		labelDescribe.text = dm.Describe;
		labelProgress.text = "" + dm.Progress + "/" + dm.Total;
		labelReward.text = "" + dm.RewardCount;
		spriteClear.enabled = dm.IsCompelete;
		
		// Reward types not listed here keep whatever sprite was set before.
		switch (dm.RewardType)
		{
		case RewardType.Gem : spriteReward.spriteName = "ui_icon_gem"; break;
		case RewardType.Gold : spriteReward.spriteName = "ui_icon_coin"; break;
		case RewardType.Life : spriteReward.spriteName = "ui_icon_energy_on"; break;
		case RewardType.Gift : spriteReward.spriteName = "ui_gift_box3"; break;
		}
	}
}
