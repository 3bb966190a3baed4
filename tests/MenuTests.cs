using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MenuTests {

	// J03, J20: the main menu's top bar, five hearts and the twenty ranking rows, best first.
	[Fact]
	public void MainMenuShowsTopBarHeartsAndRanking() {
		Session s = new Session();
		s.Login();
		string screen = s.Do("show");
		Assert.Contains("label \"1\"  (Level)", screen);
		Assert.Contains("label \"2,000\"  (Gold)", screen);
		Assert.Contains("label \"5\"  (Gems)", screen);
		Assert.Equal(5, Regex.Matches(screen, "sprite ui_icon_energy_on  \\(Heart\\d\\)").Count);
		Assert.Equal(20, Regex.Matches(screen, "\\(RankBadge\\)").Count);
		Assert.Contains("label \"20\"  (Rank)", screen);
		long last = long.MaxValue;
		foreach(Match m in Regex.Matches(screen, "label \"(\\d+)\"  \\(Score\\)")) {
			long score = long.Parse(m.Groups[1].Value);
			Assert.True(score <= last, "ranking not sorted");
			last = score;
		}
	}

	// J20 rule: a player past the twentieth is shown a rank past 20, however close the score.
	[Fact]
	public void APlayerPastTheTwentiethIsShownPastTwenty() {
		string ranking = UserController.getCurrentTime() + ";True#1#6#你#1023000";
		for(int i = 0; i < 20; i++) {
			ranking += ";False#1#2#bot" + i + "#" + (1024545 + i);
		}
		Session s = Session.WithPrefs("Ranking", ranking);
		s.Login();
		Match self = Regex.Match(s.Do("show"), "sprite (\\S+)  \\(RankBadge\\)\\s+label \"(\\d+)\"  \\(Rank\\)\\s+label \"你\"");
		Assert.Equal("ui_friend_list_no4", self.Groups[1].Value);
		Assert.Equal("21", self.Groups[2].Value);
	}

	// J03: the top bar follows UserController.OnDataUpdated.
	[Fact]
	public void TopBarFollowsTheUsersGold() {
		Session s = new Session();
		s.Login();
		UserController.getInstance().addGold(150);
		Assert.Contains("label \"2,150\"  (Gold)", s.Do("wait 0.1", "show"));
	}

	// MenuController's view stack: a menu button opens its panel over the closed one; pop_view
	// (tap or Escape on the back button) closes it and reopens the one beneath.
	[Fact]
	public void MenuButtonOpensPanelAndBackClosesIt() {
		Session s = new Session();
		s.Login();
		string screen = s.Do("tap UI/Title_Main/OptionBtn", "wait 0.5", "show");
		Assert.Contains("view stack [Title_Main, Option]", screen);
		Assert.Contains("view Option", screen);
		Assert.DoesNotContain("view Title_Main", screen);
		screen = s.Do("tap UI/Option/BackBtn", "wait 0.5", "show");
		Assert.Contains("view stack [Title_Main]", screen);
		Assert.Contains("view Title_Main", screen);
		Assert.DoesNotContain("view Option", screen);
		s.Do("tap UI/Title_Main/OptionBtn", "wait 0.5");
		screen = s.Do("key Escape", "wait 0.5", "show");
		Assert.Contains("view stack [Title_Main]", screen);
		Assert.DoesNotContain("view Option", screen);
	}

	// J02: the Menu key presses the main menu's OptionBtn; on any other top view it does nothing.
	[Fact]
	public void MenuKeyOpensOptionOnlyOnTheMainMenu() {
		Session s = new Session();
		s.Login();
		Assert.Contains("view stack [Title_Main, Option]", s.Do("key Menu", "wait 0.5", "show"));
		s.Do("key Escape", "wait 0.5", "tap UI/Title_Main/CharacterBtn", "wait 0.5");
		Assert.Contains("view stack [Title_Main, Character]", s.Do("key Menu", "wait 0.5", "show"));
	}

	// A view type is on the stack at most once.
	[Fact]
	public void OpeningAnOpenViewAgainAddsNothing() {
		Session s = new Session();
		s.Login();
		MenuBtn.sendEvent(MenuBtnType.to_option, null);
		MenuBtn.sendEvent(MenuBtnType.to_option, null);
		Assert.Contains("view stack [Title_Main, Option]", s.Do("wait 0.5", "show"));
	}

	// MenuController.ShowConfirmDialog: the positive and negative buttons set confirmResponse
	// and close the dialog.
	[Fact]
	public void ConfirmDialogAnsweredByItsButtons() {
		Session s = new Session();
		s.Login();
		MenuController menu = MenuController.GetInstance();
		menu.StartCoroutine(menu.ShowConfirmDialog("Sure?", "yes", "no", "Title"));
		string screen = s.Do("wait 0.5", "show");
		Assert.Contains("view stack [Title_Main, Confirm]", screen);
		Assert.Contains("label \"Sure?\"  (Text)", screen);
		Assert.Contains("label \"YES\"  (Label)", screen);
		s.Do("tap UI/Confirm/YesBtn", "wait 0.5");
		Assert.True(menu.confirmResponse);
		Assert.Contains("view stack [Title_Main]", s.Do("show"));
		menu.StartCoroutine(menu.ShowConfirmDialog("Sure?", "yes", "no"));
		s.Do("wait 0.5", "tap UI/Confirm/NoBtn", "wait 0.5");
		Assert.False(menu.confirmResponse);
		Assert.DoesNotContain("view Confirm", s.Do("show"));
	}

	// A positive condition keeps the dialog open while it says no (the resurrect dialog's rule).
	[Fact]
	public void ConfirmWithConditionWaitsForTheCondition() {
		Session s = new Session();
		s.Login();
		MenuController menu = MenuController.GetInstance();
		bool allowed = false;
		menu.StartCoroutine(menu.ShowConfirmDialog("Pay?", "10", "no", "", UIViewType.Confirm, () => allowed));
		s.Do("wait 0.5", "tap UI/Confirm/YesBtn", "wait 0.5");
		Assert.Contains("view Confirm", s.Do("show"));
		allowed = true;
		s.Do("tap UI/Confirm/YesBtn", "wait 0.5");
		Assert.True(menu.confirmResponse);
		Assert.DoesNotContain("view Confirm", s.Do("show"));
	}

	// MenuBtn answers only for the top view: under a dialog, Item_select takes no click and its
	// back button ignores Escape, which answers the dialog instead.
	[Fact]
	public void ViewUnderADialogTakesNoClicksOrBackKey() {
		Session s = new Session();
		s.Login();
		s.Do("tap UI/Title_Main/StageSelectBtn", "wait 0.5", "tap UI/Stage_select/Btn_1", "wait 0.5");
		MenuController menu = MenuController.GetInstance();
		menu.confirmResponse = true;
		menu.StartCoroutine(menu.ShowConfirmDialog("Sure?", "yes", "no"));
		string screen = s.Do("wait 0.5", "tap UI/Item_select/Wing", "show");
		Assert.Contains("sprite ui_itemsetect_box  (Wing)", screen);
		screen = s.Do("key Escape", "wait 0.5", "show");
		Assert.False(menu.confirmResponse);
		Assert.Contains("view stack [Title_Main, Stage_select, Item_select]", screen);
	}
}
