using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class StageTests {

	static Session AtStageSelect(Session s) {
		s.Login();
		s.Do("tap UI/Title_Main/StageSelectBtn", "wait 0.5");
		return s;
	}

	// J05: a new player sees stage 1 open and the 99 others locked.
	[Fact]
	public void StageSelectShowsStageOneOpenAndTheOthersLocked() {
		string screen = AtStageSelect(new Session()).Do("show");
		Assert.Contains("sprite ui_map_btn_available  (Btn_1)", screen);
		Assert.DoesNotContain("Btn_1  to_stage_info \"1\"  [disabled]", screen);
		Assert.Contains("button UI/Stage_select/Btn_2  to_stage_info \"2\"  [disabled]", screen);
		Assert.Equal(99, Regex.Matches(screen, "sprite ui_map_btn_locked").Count);
	}

	// J05: a stage unlocked and cleared in the saved data shows open after a restart, and its
	// Item_select shows its own mission and the clear mark.
	[Fact]
	public void SavedUnlockShowsTheNextStageOpen() {
		Session s = new Session();
		s.Login();
		ValrelioStageInfoController stages = ValrelioStageInfoController.GetInstance();
		stages.setCurStage("1");
		stages.setNextStageLockState(false);
		stages.getAllValrelioStageInfo()[1].mbClear = true;
		stages.saveClear();
		s = AtStageSelect(s.Restart());
		string screen = s.Do("show");
		Assert.Contains("sprite ui_map_btn_available  (Btn_2)", screen);
		Assert.Contains("sprite ui_map_btn_locked  (Btn_3)", screen);
		screen = s.Do("tap UI/Stage_select/Btn_2", "wait 0.5", "show");
		Assert.Contains("label \"跑400米\"  (Mission)", screen);
		Assert.True(Runtime.Find("UI/Item_select/MissionClear").activeSelf);
	}

	// J05 rule: stage 1 is open whatever the save says, and a save too short for 100 stages is
	// dropped as a whole.
	[Theory]
	[InlineData(100, "True")]
	[InlineData(2, "False")]
	public void LockSaveKeepsStageOneOpen(int count, string value) {
		Session s = new Session();
		PlayerPrefs.SetString("StageLocksState", string.Join(";", Enumerable.Repeat(value, count)));
		string screen = AtStageSelect(s).Do("show");
		Assert.Contains("sprite ui_map_btn_available  (Btn_1)", screen);
		Assert.Contains("sprite ui_map_btn_locked  (Btn_2)", screen);
	}

	// J06: Btn_1 opens Item_select with stage 1's mission, the consumable prices, the owned
	// counts and the level bonus.
	[Fact]
	public void StageButtonOpensItemSelectWithMissionPricesAndCounts() {
		Session s = AtStageSelect(new Session());
		UserController.getInstance().addConsumable(Values.CS_TYPE.Wing, 2);
		string screen = s.Do("tap UI/Stage_select/Btn_1", "wait 0.5", "show");
		Assert.Contains("view stack [Title_Main, Stage_select, Item_select]", screen);
		Assert.Contains("label \"完成教程\"  (Mission)", screen);
		Assert.Equal("1000", Runtime.Find("UI/Item_select/Wing/Price").GetComponent<UILabel>().text);
		Assert.Equal("3500", Runtime.Find("UI/Item_select/AllInOne/Price").GetComponent<UILabel>().text);
		Assert.True(Runtime.Find("UI/Item_select/Wing/Owned").activeSelf);
		Assert.Equal("2", Runtime.Find("UI/Item_select/Wing/Owned/Count").GetComponent<UILabel>().text);
		Assert.False(Runtime.Find("UI/Item_select/Boost/Owned").activeSelf);
		Assert.Contains("label \"Score +2%  Gold +1%\"  (Multiple)", screen);
		Assert.False(Runtime.Find("UI/Item_select/MissionClear").activeSelf);
	}

	// J06 rule: a tapped consumable is selected (and handed to the start button); All-in-one
	// drops the others and is dropped by any other pick; a second tap deselects.
	[Fact]
	public void ConsumableSelectionAndAllInOneExcludesTheOthers() {
		Session s = AtStageSelect(new Session());
		s.Do("tap UI/Stage_select/Btn_1", "wait 0.5");
		string screen = s.Do("tap UI/Item_select/Wing", "tap UI/Item_select/Boost", "show");
		Assert.Contains("sprite ui_itemsetect_box_selected  (Wing)", screen);
		Assert.Contains("stage_start [Wing, Boost]", screen);
		screen = s.Do("tap UI/Item_select/AllInOne", "show");
		Assert.Contains("sprite ui_itemsetect_box  (Wing)", screen);
		Assert.Contains("sprite ui_itemsetect_box_selected  (AllInOne)", screen);
		Assert.Contains("stage_start [All_in_one]", screen);
		screen = s.Do("tap UI/Item_select/Gold", "show");
		Assert.Contains("sprite ui_itemsetect_box  (AllInOne)", screen);
		Assert.Contains("stage_start [Gold]", screen);
		screen = s.Do("tap UI/Item_select/Gold", "show");
		Assert.Contains("sprite ui_itemsetect_box  (Gold)", screen);
		Assert.Contains("stage_start []", screen);
		Assert.True(Runtime.Find("UI/Item_select/NoSelection").activeSelf);
	}

	// ValrelioStageInfoController in the game scene: 100 stages from the stage table, stage 1
	// unlocked, and a stage button makes its stage the current one.
	[Fact]
	public void StageInfoReadsAHundredStagesAndFollowsTheStageButton() {
		Session s = AtStageSelect(new Session());
		ValrelioStageInfoController stages = ValrelioStageInfoController.GetInstance();
		Assert.Equal(100, stages.getAllValrelioStageInfo().Count);
		Assert.False(stages.getAllValrelioStageInfo()[0].mbLock);
		Assert.True(stages.getAllValrelioStageInfo()[1].mbLock);
		Assert.Equal(MissionType.Distance, stages.getAllValrelioStageInfo()[1].mMissionType);
		Assert.Equal(400L, stages.getAllValrelioStageInfo()[1].mMissionNum);
		s.Do("tap UI/Stage_select/Btn_1", "wait 0.5");
		Assert.Equal(1, stages.getCurStage());
	}
}
