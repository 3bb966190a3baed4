using UnityEngine;
using System;

/// <summary>
/// The player's own data: gold, gems, lives with their regeneration, level and experience, and
/// the consumables in stock. It is saved under "User" as
/// "gold;gem;life;lifeTime;level;experience;c0#c1#...#c7", where lifeTime is the Unix time at
/// which the current life started to regenerate (0 when lives are full) and c0..c7 are the
/// consumables in Values.CS_TYPE order.
/// </summary>
public class UserController : MonoBehaviour {
	/// <summary>
	/// Raised after any change of the data, for the top bar.
	/// </summary>
	public static Action OnDataUpdated;
	/// <summary>
	/// Raised together with OnDataUpdated, for the consumables screen.
	/// </summary>
	public static Action OnDataChange;
	/// <summary>
	/// Raised by levelUp with the gold and gems given.
	/// </summary>
	public static Action<int, int> OnLvlUpReward;

	const int MAX_LIFE = 5;
	const int LIFE_REGEN_MINUTES = 10;
	const int MAX_LEVEL = 50;

	private static UserController instance = null;

	private bool loaded = false;

	private int gold;
	private int gem;
	private int life;
	private double lifeTime;
	private int level;
	private int experience;
	private int[] consumables = new int[Enum.GetValues(typeof(Values.CS_TYPE)).Length];

	void Awake () {
		instance = this;
		init();
	}

	void Update () {
		regenLife();
	}

	/// <summary>
	/// Also works before Awake: the object is then found in the scene and loaded at once.
	/// </summary>
	public static UserController getInstance () {
		if (instance == null) {
			instance = FindObjectOfType(typeof(UserController)) as UserController;
			if (instance != null) {
				instance.init();
			}
		}
		return instance;
	}

	void init() {
		if (!loaded) {
			loaded = true;
			loadData();
		}
	}

	/// <summary>
	/// Unix time in whole seconds, through TimeController's conversion.
	/// </summary>
	public static double getCurrentTime() {
		return Math.Floor(TimeController.ConvertToTimestamp(DateTime.Now));
	}

	/// <summary>
	/// True when the Unix time falls on today's local date.
	/// </summary>
	public static bool isTodayTime(double time) {
		return TimeController.UnixTimeStampToDateTime(time).Date == DateTime.Today;
	}

	public int Gold {
		get { return gold; }
	}

	public int Gem {
		get { return gem; }
	}

	public int Level {
		get { return level; }
	}

	/// <summary>
	/// Lives may go above MAX_LIFE when bought or received; only regeneration stops at MAX_LIFE.
	/// </summary>
	public int Life {
		get {
			regenLife();
			return life;
		}
		set {
			regenLife();
			setLife(value < 0 ? 0 : value);
			dataChanged();
		}
	}

	/// <summary>
	/// Seconds until the next life, or 0 when lives are full.
	/// </summary>
	public double LifeRegenTime {
		get {
			regenLife();
			if (life >= MAX_LIFE) {
				return 0;
			}
			return lifeTime + LIFE_REGEN_MINUTES * 60 - getCurrentTime();
		}
	}

	/// <summary>
	/// Score and gold at the end of a run grow by 2% and 1% a level.
	/// </summary>
	public Bonus LvlBonus {
		get {
			Bonus bonus = new Bonus();
			bonus.EndScore = level * 0.02f;
			bonus.EndGold = level * 0.01f;
			return bonus;
		}
	}

	/// <summary>
	/// Experience needed to go from the current level to the next.
	/// </summary>
	int getLevelUpExperience() {
		return level * 200;
	}

	public float getExperienceProgress() {
		if (level >= MAX_LEVEL) {
			return 1f;
		}
		return Mathf.Clamp01((float)experience / getLevelUpExperience());
	}

	public bool canLevelUp() {
		return level < MAX_LEVEL && experience >= getLevelUpExperience();
	}

	public void addExperience(int exp) {
		experience += exp;
		dataChanged();
	}

	/// <summary>
	/// Spends the experience of one level and gives 500 gold a level, plus 1 gem (5 gems every
	/// fifth level); saved at once, as every change.
	/// </summary>
	public void levelUp() {
		if (!canLevelUp()) {
			return;
		}
		experience -= getLevelUpExperience();
		level++;
		int rewardGold = level * 500;
		int rewardGem = level % 5 == 0 ? 5 : 1;
		gold += rewardGold;
		gem += rewardGem;
		dataChanged();
		if (OnLvlUpReward != null) {
			OnLvlUpReward(rewardGold, rewardGem);
		}
	}

	public void addGold(int count) {
		gold += count;
		dataChanged();
	}

	public void addGem(int count) {
		gem += count;
		dataChanged();
	}

	public void payGold(int count) {
		gold = Math.Max(gold - count, 0);
		dataChanged();
	}

	public void payGem(int count) {
		gem = Math.Max(gem - count, 0);
		dataChanged();
	}

	public void useLife() {
		regenLife();
		if (life > 0) {
			setLife(life - 1);
			dataChanged();
		}
	}

	public int getConsumable(Values.CS_TYPE type) {
		return consumables[(int)type];
	}

	/// <summary>
	/// A negative count uses consumables; the stock never goes below 0.
	/// </summary>
	public void addConsumable(Values.CS_TYPE type, int count) {
		consumables[(int)type] = Math.Max(consumables[(int)type] + count, 0);
		dataChanged();
	}

	/// <summary>
	/// Starts the regeneration timer when lives drop below MAX_LIFE, and stops it at MAX_LIFE.
	/// </summary>
	void setLife(int value) {
		if (value >= MAX_LIFE) {
			lifeTime = 0;
		} else if (life >= MAX_LIFE || lifeTime == 0) {
			lifeTime = getCurrentTime();
		}
		life = value;
	}

	/// <summary>
	/// Adds the lives regenerated since lifeTime, also across restarts, since lifeTime is saved.
	/// </summary>
	void regenLife() {
		if (life >= MAX_LIFE || lifeTime == 0) {
			return;
		}
		double now = getCurrentTime();
		if (lifeTime > now) {
			lifeTime = now;
		}
		int count = (int)((now - lifeTime) / (LIFE_REGEN_MINUTES * 60));
		if (count > 0) {
			lifeTime += count * LIFE_REGEN_MINUTES * 60;
			life = Math.Min(life + count, MAX_LIFE);
			if (life >= MAX_LIFE) {
				lifeTime = 0;
			}
			dataChanged();
		}
	}

	/// <summary>
	/// Also keeps the data in PlayerPrefs at once, since not every caller saves (a mail's reward).
	/// </summary>
	void dataChanged() {
		saveData();
		if (OnDataUpdated != null) {
			OnDataUpdated();
		}
		if (OnDataChange != null) {
			OnDataChange();
		}
	}

	/// <summary>
	/// A missing or unreadable entry gives a new player: 2000 gold, 5 gems, 5 lives, level 1.
	/// </summary>
	public void loadData() {
		bool isDataLoaded = false;
		if (PlayerPrefs.HasKey("User")) {
			string data = PlayerPrefs.GetString("User");
			try {
				string[] param = data.Split(new char[] { ';' });
				gold = int.Parse(param[0]);
				gem = int.Parse(param[1]);
				life = int.Parse(param[2]);
				lifeTime = double.Parse(param[3]);
				level = int.Parse(param[4]);
				experience = int.Parse(param[5]);
				string[] counts = param[6].Split(new char[] { '#' });
				for (int i = 0; i < consumables.Length; i++) {
					consumables[i] = i < counts.Length ? int.Parse(counts[i]) : 0;
				}
				isDataLoaded = true;
			} catch (Exception) {
				isDataLoaded = false;
			}
		}
		if (!isDataLoaded) {
			gold = 2000;
			gem = 5;
			life = MAX_LIFE;
			lifeTime = 0;
			level = 1;
			experience = 0;
			for (int i = 0; i < consumables.Length; i++) {
				consumables[i] = 0;
			}
		}
		regenLife();
	}

	public void saveData() {
		string data = gold + ";" + gem + ";" + life + ";" + lifeTime + ";" + level + ";" + experience + ";";
		for (int i = 0; i < consumables.Length; i++) {
			data += consumables[i];
			if (i < consumables.Length - 1) {
				data += "#";
			}
		}
		PlayerPrefs.SetString("User", data);
	}
}
