using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 5, the menus (J17-J24), through the host's scenes on saved data; each test also fails on
/// a script exception printed to the console.
/// </summary>
public class MenuJobsTests : NoScriptException {

	public MenuJobsTests() {
		AndroidJavaObject.calls.Clear();
	}

	/// <summary>A logged-in session on saved data: PlayerPrefs keys and values in pairs.</summary>
	static Session With(params string[] keysAndValues) {
		Session s = Session.WithPrefs(keysAndValues);
		s.Login();
		return s;
	}

	static string User(int gold, int gems, int lives = 5) {
		return gold + ";" + gems + ";" + lives + ";" + (lives < 5 ? Now(0) : "0") + ";1;0;0#0#0#0#0#0#0#0";
	}

	static string Now(int daysAgo) {
		return (UserController.getCurrentTime() - daysAgo * 86400).ToString();
	}

	/// <summary>A run of stage 1 left by pause and quit: the result screen, then the main menu.</summary>
	static string Run(Session s) {
		return s.Do("tap UI/Title_Main/StageSelectBtn", "wait 1", "tap UI/Stage_select/Btn_1", "wait 1",
			"tap UI/Item_select/StartBtn", "wait 10", "tap UI/In_game/PauseBtn", "wait 1",
			"tap UI/Pause/QuitBtn", "wait 3", "show", "tap UI/Result/TitleBtn", "wait 3");
	}


	// J21: a role unlocked with gems, levelled with gold on its page while another is selected,
	// then selected; all of it saved.
	[Fact]
	public void CharacterUnlockedLevelledAndSelectedStaysAfterARestart() {
		Session s = With("User", User(50000, 100));
		s.Do("tap UI/Title_Main/CharacterBtn", "wait 1", "tap UI/Character/NextBtn", "tap UI/Character/NextBtn", "tap UI/Character/NextBtn");
		string screen = s.Do("tap UI/Character/UnlockBtn", "wait 1", "show");
		Assert.Contains(Session.Label("70", "Gems"), screen);
		Assert.Contains("UI/Character/SelectBtn  select_char 4", screen);
		screen = s.Do("tap UI/Character/LevelUpBtn", "wait 1", "show");
		Assert.Contains(Session.Label("49,000", "Gold"), screen);
		Assert.Contains(Session.Label("Gold +7%", "Skill"), screen);
		Assert.Contains(Session.Label("Select", "Label"), screen);
		Assert.Equal(0, RolesController.getInstance().CurrentRoleIndex);
		Assert.Contains(Session.Label("Selected", "Label"), s.Do("tap UI/Character/SelectBtn", "wait 1", "show"));

		s = s.Restart();
		s.Login();
		screen = s.Do("tap UI/Title_Main/CharacterBtn", "wait 1", "show");
		Assert.Contains("select_char 4  [disabled]", screen);
		Assert.Contains(Session.Label("Gold +7%", "Skill"), screen);
	}

	// J21, J22: the next run takes the current role's runner, and its bonus with the level's and
	// the attributes' (gold 1% + 7% + 2%, experience 4%).
	[Fact]
	public void NextRunUsesTheCurrentRoleAndTheAttributesBonus() {
		Session s = With("Roles", "3;False#1;True#1;True#1;False#2;True#1;True#1;True#1",
			"Attributes", "True#0;False#1;False#2;True#0;True#0;True#0;True#0;True#0");
		string result = Run(s);
		Assert.Contains("(4%)\\n0(10%)\"  (ExpGold)", result);
		Assert.True(Runtime.Find("Runners/Runner_4").activeSelf);
		Assert.False(Runtime.Find("Runners/Runner_1").activeSelf);
	}

	// J22: the normal draw pays its gold, unlocks an attribute and shows it on the result screen;
	// the list and the save follow.
	[Fact]
	public void EquipmentDrawUnlocksAnAttributeAndShowsTheResult() {
		Session s = With("User", User(2000, 5));
		string screen = s.Do("tap UI/Title_Main/EquipmentsBtn", "wait 1", "tap UI/Equipments/DrawBtn", "wait 1", "show");
		Assert.Contains("start_draw_equ 1\n  " + Session.Label("20000", "Price"), screen);
		Assert.Contains("start_draw_equ 2\n  " + Session.Label("30", "Price"), screen);
		screen = s.Do("tap UI/Draw_equ/NormalBtn", "wait 1", "show");
		Assert.Contains("view Draw_equ_result", screen);
		Assert.Matches(" Lv 1\"  \\(Message\\)", screen);
		s.Do("tap UI/Draw_equ_result/OkBtn", "wait 1", "key Escape", "wait 1");

		s = s.Restart();
		s.Login();
		screen = s.Do("tap UI/Title_Main/EquipmentsBtn", "wait 1", "show");
		Assert.Contains(Session.Label("0", "Gold"), screen);
		Assert.Single(Regex.Matches(screen, Regex.Escape(Session.Label("Lv 1", "Level"))));
		Assert.Equal(7, Regex.Matches(screen, Regex.Escape(Session.Label("LOCKED", "Level"))).Count);
	}

	// J23: 1000 coins for 10 gems, then five lives for 20 gems.
	[Fact]
	public void CoinsAndLivesAreBoughtWithGems() {
		Session s = With("User", User(1000, 100));
		string screen = s.Do("tap UI/Title_Main/CoinsBtn", "wait 1", "tap UI/Coin/Pack0", "wait 1", "show");
		Assert.Contains(Session.Label("2,000", "Gold"), screen);
		Assert.Contains(Session.Label("90", "Gems"), screen);
		screen = s.Do("key Escape", "wait 1", "tap UI/Title_Main/EnergyBtn", "wait 1", "tap UI/Energy/BuyBtn", "wait 1", "key Escape", "wait 1", "show");
		Assert.Contains(Session.Label("70", "Gems"), screen);
		Assert.Contains(Session.Label("5", "EnergyLabel"), screen);
	}

	// J23 rule: a gem pack goes to the Android stand-in's pay, which never answers: no gems.
	[Fact]
	public void AGemPaymentThatNeverAnswersCreditsNothing() {
		Session s = With("User", User(2000, 5));
		s.Do("tap UI/Title_Main/GemsBtn", "wait 1", "tap UI/Gem/Pack0", "wait 30");
		Assert.Contains("pay(6)", AndroidJavaObject.calls);
		Assert.Contains(Session.Label("5", "Gems"), s.Do("show"));
		s = s.Restart();
		s.Login();
		Assert.Equal(5, UserController.getInstance().Gem);
	}

	// J21-J23 rule: without enough gems, gold or hearts nothing is bought; the dialog says so and
	// its OK opens the matching shop.
	[Fact]
	public void APurchaseWithoutEnoughMoneyIsRefusedAndOpensTheShop() {
		Session s = With("User", User(1000, 5, 0));
		s.Do("tap UI/Title_Main/CharacterBtn", "wait 1", "tap UI/Character/NextBtn", "tap UI/Character/NextBtn", "tap UI/Character/NextBtn");
		Assert.Contains(Session.Label("Not enough gems!", "Text"), s.Do("tap UI/Character/UnlockBtn", "wait 1", "show"));
		Assert.Contains("view Gem", s.Do("tap UI/Dialog/OkBtn", "wait 1", "show"));
		Assert.True(RolesController.getInstance().getRole(3).IsLocked);

		s.Do("key Escape", "wait 1", "key Escape", "wait 1", "tap UI/Title_Main/EquipmentsBtn", "wait 1", "tap UI/Equipments/DrawBtn", "wait 1");
		Assert.Contains(Session.Label("Not enough coins!", "Text"), s.Do("tap UI/Draw_equ/NormalBtn", "wait 1", "show"));
		Assert.Contains("view Coin", s.Do("tap UI/Dialog/OkBtn", "wait 1", "show"));
		Assert.True(AttributeController.getInstance().getAttribute(0).IsLocked);

		s.Do("key Escape", "wait 1", "key Escape", "wait 1", "key Escape", "wait 1",
			"tap UI/Title_Main/StageSelectBtn", "wait 1", "tap UI/Stage_select/Btn_1", "wait 1");
		Assert.Contains(Session.Label("Not enough hearts!", "Text"), s.Do("tap UI/Item_select/StartBtn", "wait 1", "show"));
		Assert.Contains("view Energy", s.Do("tap UI/Dialog/OkBtn", "wait 1", "show"));
		Assert.Equal(1000, UserController.getInstance().Gold);
		Assert.Equal(5, UserController.getInstance().Gem);
	}

	// J17, J19, J20: a finished run counts for the missions (two done, two mails), gives 5 gift
	// points, and puts the player's score in the ranking of the main menu.
	[Fact]
	public void AFinishedRunCountsForMissionsGiftsAndRanking() {
		Session s = With("DailyMission", Now(0) + ";4;9990;0;0;0", "Gift", Now(0) + ";0;0");
		Run(s);
		Match self = Regex.Match(s.Do("show"), "label \"你\"  \\(Name\\)\\s+label \"(\\d+)\"  \\(Score\\)");
		Assert.True(self.Success);
		Assert.True(int.Parse(self.Groups[1].Value) > 0);
		Assert.Equal(5, GiftController.getInstance().TotalGift);
		string screen = s.Do("tap UI/Title_Main/MailBtn", "wait 1", "show");
		Assert.Contains(Session.Label("+100", "Reward"), screen);
		Assert.Contains(Session.Label("+5000", "Reward"), screen);
		screen = s.Do("tap UI/Mail/MissionTab", "wait 1", "show");
		Assert.Contains(Session.Label("5/5", "Progress"), screen);
		Assert.Contains(Session.Label("10000/10000", "Progress"), screen);
	}

	// J18 rule: a claimed mail gives its reward to the top bar and goes, once; both are kept.
	[Fact]
	public void AMailIsClaimedOnceAndItsRewardKept() {
		Session s = With("User", User(2000, 5), "Mail", "每日任务2#捡到10个加速道具#Gem#2#" + Now(0));
		s.Do("tap UI/Title_Main/MailBtn", "wait 1", "tap UI/Mail/MailList/Grid/item 0", "wait 1", "tap UI/MailPopup/YesBtn", "wait 1");
		Assert.Contains(Session.Label("No mail", "NoMail"), s.Do("show"));
		Assert.Contains("is not active", s.Do("tap UI/Mail/MailList/Grid/item 0"));
		Assert.Contains(Session.Label("7", "Gems"), s.Do("key Escape", "wait 1", "show"));

		s = s.Restart();
		s.Login();
		Assert.Equal(7, UserController.getInstance().Gem);
		Assert.Equal(0, MailController.getInstance().getMailsCount());
	}

	// J17, J19 rule: on a new day the missions restart from 0 and the gifts give 100 points.
	[Fact]
	public void ANewDayResetsTheMissionsAndGivesGiftPoints() {
		Session s = With("DailyMission", Now(1) + ";4;9990;3;0;0", "Gift", Now(1) + ";600;20");
		string screen = s.Do("tap UI/Title_Main/MailBtn", "wait 1", "tap UI/Mail/MissionTab", "wait 1", "show");
		Assert.Contains(Session.Label("0/5", "Progress"), screen);
		Assert.Contains(Session.Label("0/10000", "Progress"), screen);
		Assert.DoesNotContain("4/5", screen);
		Assert.Equal(120, GiftController.getInstance().TotalGift);
	}

	// J19: a draw with 100 points gives a reward, shows its picture and spends the points.
	[Fact]
	public void GiftDrawGivesARewardAndShowsItsPicture() {
		Session s = With("User", User(2000, 5), "Gift", Now(0) + ";0;150");
		string screen = s.Do("tap UI/Title_Main/GiftBtn", "wait 1", "tap UI/Gift/DrawBtn", "wait 1", "show");
		Assert.Contains("view Picture_popup", screen);
		Assert.Contains(Session.Label("Congratulations!", "Title"), screen);
		UserController u = UserController.getInstance();
		int stock = 0;
		foreach(Values.CS_TYPE type in Enum.GetValues(typeof(Values.CS_TYPE))) {
			stock += u.getConsumable(type);
		}
		Assert.True(u.Gold > 2000 || u.Gem > 5 || stock > 0);
		Assert.Equal(50, GiftController.getInstance().TotalGift);
	}

	// J19 rule: a consumable gift adds one to the stock of the consumable its picture shows.
	[Fact]
	public void AConsumableGiftIsTheOnePictured() {
		Session s = With("Gift", Now(0) + ";0;6000");
		UnityEngine.Random.InitState(1);
		string[] pictures = { "Wing", "Sprint", "Money", "EXP_2x", "Score", "Coin", "PowerUp Duration" };
		HashSet<int> seen = new HashSet<int>();
		s.Do("tap UI/Title_Main/GiftBtn", "wait 1");
		for(int draw = 0; draw < 60 && seen.Count < pictures.Length; draw++) {
			int[] before = new int[pictures.Length];
			for(int i = 0; i < pictures.Length; i++) {
				before[i] = UserController.getInstance().getConsumable((Values.CS_TYPE)i);
			}
			string picture = Regex.Match(s.Do("tap UI/Gift/DrawBtn", "wait 1", "show"), "sprite ui_booster_(.+)  \\(Picture\\)").Groups[1].Value;
			s.Do("tap UI/Picture_popup/OkBtn", "wait 1");
			for(int i = 0; i < pictures.Length; i++) {
				Assert.Equal(before[i] + (pictures[i] == picture ? 1 : 0), UserController.getInstance().getConsumable((Values.CS_TYPE)i));
			}
			if(picture != "") {
				seen.Add(Array.IndexOf(pictures, picture));
			}
		}
		Assert.Equal(pictures.Length, seen.Count);
	}

	// J24, J02: the volume sliders reach AudioController and survive a restart; about opens its
	// dialog, customer service calls moreGame, quit ends the program.
	[Fact]
	public void OptionsSetVolumesShowAboutCallServiceAndQuit() {
		Session s = With();
		s.Do("tap UI/Title_Main/OptionBtn", "wait 1", "slide UI/Option/Music 0.3", "slide UI/Option/Sound 0.6");
		AssertVolumes(0.3f, 0.6f);
		Assert.Contains("view Dialog", s.Do("tap UI/Option/AboutBtn", "wait 1", "show"));
		s.Do("tap UI/Dialog/OkBtn", "wait 1", "tap UI/Option/ServiceBtn", "wait 1");
		Assert.Contains("moreGame()", AndroidJavaObject.calls);

		s = s.Restart();
		AssertVolumes(0.3f, 0.6f);
		s.Login();
		string screen = s.Do("tap UI/Title_Main/OptionBtn", "wait 1", "show");
		Assert.Contains("slider UI/Option/Music = 0.3", screen);
		Assert.Contains("slider UI/Option/Sound = 0.6", screen);
		s.Do("tap UI/Option/QuitBtn");
		Assert.True(Runtime.quitRequested);
	}

	/// <summary>AudioController's sources: the sound effects' first, the music's second.</summary>
	static void AssertVolumes(float music, float sound) {
		AudioSource[] sources = AudioController.GetInstance().GetComponentsInChildren<AudioSource>();
		Assert.Equal(sound, sources[0].volume, 3);
		Assert.Equal(music, sources[1].volume, 3);
	}
}
