using UnityEngine;
using Xunit;

public class TitleTests {

	// J01: the login view, the loading bar following the load's progress, then the game scene's
	// main menu on a view stack cleared by the load.
	[Fact]
	public void LoginShowsLoadingProgressThenTheMainMenu() {
		Session s = new Session();
		Assert.Contains("view Title_login", s.Do("show"));
		Assert.Contains("button UI/Title_login/LoginBtn", s.Do("show"));
		UISlider slider = Runtime.Find("UI/Title_login/Loading/Slider").GetComponent<UISlider>();
		UILabel label = Runtime.Find("UI/Title_login/Loading/Label").GetComponent<UILabel>();
		string screen = s.Do("tap UI/Title_login/LoginBtn", "wait 0.1", "show");
		Assert.DoesNotContain("button UI/Title_login/LoginBtn", screen);
		float first = slider.value;
		Assert.InRange(first, 0.01f, 0.99f);
		Assert.Equal("Loading... " + (first * 100f).ToString("0") + "%", label.text);
		s.Do("wait 0.1");
		Assert.True(slider.value > first);
		Assert.Equal("Loading... " + (slider.value * 100f).ToString("0") + "%", label.text);
		s.Do("wait 3");
		screen = s.Do("show");
		Assert.Contains("view stack [Title_Main]", screen);
		Assert.Contains("UI/Title_Main/StageSelectBtn", screen);
	}

	// J02: Escape on the title opens App_Quit; its quit button ends the program.
	[Fact]
	public void EscapeOpensAppQuitAndItsButtonQuits() {
		Session s = new Session();
		Assert.Contains("view App_Quit", s.Do("key Escape", "wait 0.5", "show"));
		Assert.False(Runtime.quitRequested);
		s.Do("tap UI/App_Quit/QuitBtn");
		Assert.True(Runtime.quitRequested);
	}
}
