using UnityEngine;
using Xunit;

public class TitleTests {

	[Fact]
	public void LoginLoadsTheGameSceneAndOpensTheMainMenu() {
		Session s = new Session();
		Assert.Contains("view Title_login", s.Do("show"));
		s.Login();
		string screen = s.Do("show");
		Assert.Contains("view Title_Main", screen);
		Assert.Contains("\"2,000\"", screen);
		Assert.Contains("UI/Title_Main/StageSelectBtn", screen);
	}
}
