using UnityEngine;
using Xunit;

public class DataTests {

	// UserController: gold, gems, lives, experience and consumables saved and read back after a
	// restart, and shown on the top bar.
	[Fact]
	public void UserDataSurvivesARestart() {
		Session s = new Session();
		s.Login();
		UserController u = UserController.getInstance();
		u.addGold(500);
		u.payGem(2);
		u.useLife();
		u.addExperience(50);
		u.addConsumable(Values.CS_TYPE.Wing, 3);
		u.saveData();
		s = s.Restart();
		string screen = s.Login() + s.Do("show");
		u = UserController.getInstance();
		Assert.Equal(2500, u.Gold);
		Assert.Equal(3, u.Gem);
		Assert.Equal(4, u.Life);
		Assert.InRange(u.LifeRegenTime, 590, 600);
		Assert.Equal(0.25f, u.getExperienceProgress());
		Assert.Equal(3, u.getConsumable(Values.CS_TYPE.Wing));
		Assert.Contains("label \"2,500\"  (Gold)", screen);
		Assert.DoesNotContain("(Heart5)", screen);
	}

	// UserController: lives regenerate while the program is off (the timer start is saved), and
	// the menu's hearts and timer show it.
	[Fact]
	public void LivesRegenerateAcrossARestart() {
		Session s = new Session();
		double started = UserController.getCurrentTime() - 1500;
		PlayerPrefs.SetString("User", "2000;5;1;" + started + ";1;0;0#0#0#0#0#0#0#0");
		s.Login();
		Assert.Equal(3, UserController.getInstance().Life);
		string screen = s.Do("show");
		Assert.Contains("(Heart3)", screen);
		Assert.DoesNotContain("(Heart4)", screen);
		Assert.Matches("label \"(4:[0-5]\\d|5:00)\"  \\(EnergyLabel\\)", screen);
	}

	// UserController: an unreadable save starts a new player instead of breaking the menu.
	[Fact]
	public void UnreadableUserSaveStartsANewPlayer() {
		Session s = new Session();
		PlayerPrefs.SetString("User", "lots;of;gold");
		s.Login();
		Assert.Equal(2000, UserController.getInstance().Gold);
		Assert.Contains("label \"2,000\"  (Gold)", s.Do("show"));
	}

	// MailController: mails saved on add and read back after a restart.
	[Fact]
	public void MailsSurviveARestart() {
		Session s = new Session();
		s.Login();
		MailController.getInstance().addMail("Prize", "Well run", RewardType.Gold, 300);
		s = s.Restart();
		s.Login();
		MailController mails = MailController.getInstance();
		Assert.Equal(1, mails.getMailsCount());
		Mail mail = mails.getMail(0);
		Assert.Equal("Prize", mail.Title);
		Assert.Equal("Well run", mail.Message);
		Assert.Equal(RewardType.Gold, mail.RewardType);
		Assert.Equal(300, mail.RewardCount);
		Assert.InRange(mail.ReceiveDate, UserController.getCurrentTime() - 60, UserController.getCurrentTime());
	}

	// EquipItems: on Start its object's InvEquipment holds the listed items of the InvDatabase,
	// an unknown id is skipped, and the component removes itself.
	[Fact]
	public void EquipItemsEquipsItsItemsOnStart() {
		new Session();
		GameObject hero = null;
		Runtime.RunBuilder(() => {
			InvDatabase db = new GameObject("Items").AddComponent<InvDatabase>();
			db.databaseID = 1;
			db.items.Add(new InvBaseItem { id16 = 1, name = "Sword", slot = InvBaseItem.Slot.Weapon, minItemLevel = 7, maxItemLevel = 7 });
			db.items.Add(new InvBaseItem { id16 = 2, name = "Boots", slot = InvBaseItem.Slot.Boots });
			hero = new GameObject("Hero");
			hero.AddComponent<EquipItems>().itemIDs = new int[] { (1 << 16) | 1, (1 << 16) | 2, (1 << 16) | 9 };
		});
		Runtime.Step(0.1f);
		InvEquipment eq = hero.GetComponent<InvEquipment>();
		Assert.Equal("Sword", eq.GetItem(InvBaseItem.Slot.Weapon).baseItem.name);
		Assert.Equal(7, eq.GetItem(InvBaseItem.Slot.Weapon).itemLevel);
		Assert.Equal("Boots", eq.GetItem(InvBaseItem.Slot.Boots).baseItem.name);
		Assert.Null(eq.GetItem(InvBaseItem.Slot.Shield));
		Assert.Null(hero.GetComponent<EquipItems>());
	}
}
