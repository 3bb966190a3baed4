using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The seven playable roles and the current one. It handles the character buttons select_char,
/// unlock_char and lv_char, whose parameter is the 1-based character number. It is saved under
/// "Roles" as "current;isLocked#level;isLocked#level;..." with one entry a role, in role order.
/// </summary>
public class RolesController : MonoBehaviour {
	/// <summary>
	/// Raised with the 1-based number of the character that changed, so the view shows it.
	/// </summary>
	public static Action<int> OnRoleDataChange;

	const int ROLE_COUNT = 7;

	private static RolesController instance = null;

	private Role[] roles;
	private int currentRoleIndex;

	void Awake () {
		instance = this;
		init();
		MenuBtn.OnMenuBtn += onButton;
	}

	void OnDestroy() {
		MenuBtn.OnMenuBtn -= onButton;
	}

	/// <summary>
	/// Also works before Awake: the object is then found in the scene and loaded at once.
	/// </summary>
	public static RolesController getInstance () {
		if (instance == null) {
			instance = FindObjectOfType(typeof(RolesController)) as RolesController;
			if (instance != null) {
				instance.init();
			}
		}
		return instance;
	}

	void init() {
		if (roles == null) {
			loadData();
		}
	}

	public int CurrentRoleIndex {
		get { return currentRoleIndex; }
	}

	public Role CurrentRole {
		get { return roles[currentRoleIndex]; }
	}

	public Role getRole(int index) {
		return roles[index];
	}

	/// <summary>
	/// The numbers of each description follow Role.BonusDescribe's formula for its id, and the
	/// bonus gives the same values: base + levelBonus * level. Role 1 (id 0) has no skill and so
	/// no levels, as BonusDescribe has no numbers for id 0.
	/// </summary>
	Role createRole(int index, bool isLocked, int level) {
		string name = Strings.CharResrouceName(index + 1);
		int[] levelUpGold = new int[] { 1000, 2000, 3000, 5000, 7000, 10000, 14000, 18000, 25000 };
		int[] levelUpGem = new int[9];
		Bonus baseBonus = new Bonus();
		Bonus levelBonus = new Bonus();
		switch (index) {
			case 0:
				return new Role(index, name, "C", 1, false, 1, "No special skill",
					baseBonus, levelBonus, levelUpGold, levelUpGem, new PriceSingle(0, 0));
			case 1:
				baseBonus.EndScore = 0.08f;
				levelBonus.EndScore = 0.02f;
				return new Role(index, name, "B", 10, isLocked, level, "Score +{0}%",
					baseBonus, levelBonus, levelUpGold, levelUpGem, new PriceSingle(20000, 0));
			case 2:
				baseBonus.BoostStart = 80;
				levelBonus.BoostStart = 20;
				return new Role(index, name, "B", 10, isLocked, level, "Start dash {0} m",
					baseBonus, levelBonus, levelUpGold, levelUpGem, new PriceSingle(40000, 0));
			case 3:
				baseBonus.EndGold = 0.03f;
				levelBonus.EndGold = 0.02f;
				return new Role(index, name, "A", 10, isLocked, level, "Gold +{0}%",
					baseBonus, levelBonus, levelUpGold, levelUpGem, new PriceSingle(0, 30));
			case 4:
				baseBonus.Experience = 0.03f;
				levelBonus.Experience = 0.02f;
				return new Role(index, name, "A", 10, isLocked, level, "Experience +{0}%",
					baseBonus, levelBonus, levelUpGold, levelUpGem, new PriceSingle(0, 50));
			case 5:
				baseBonus.PropTime = 0.5f;
				levelBonus.PropTime = 0.5f;
				baseBonus.PropRate = 0.08f;
				levelBonus.PropRate = 0.02f;
				return new Role(index, name, "S", 10, isLocked, level, "Power-ups last {0} s longer and appear {1}% more",
					baseBonus, levelBonus, levelUpGold, levelUpGem, new PriceSingle(0, 80));
			default:
				baseBonus.CoinColor = 0.04f;
				levelBonus.CoinColor = 0.01f;
				baseBonus.BoostStart = 150;
				levelBonus.BoostStart = 50;
				return new Role(index, name, "S", 10, isLocked, level, "Colour coins +{0}%, start dash {1} m",
					baseBonus, levelBonus, levelUpGold, levelUpGem, new PriceSingle(0, 120));
		}
	}

	void onButton(MenuBtnType type, object param) {
		if (type == MenuBtnType.select_char) {
			int index = getIndex(param);
			if (!roles[index].IsLocked) {
				currentRoleIndex = index;
				saveData();
				roleDataChanged(index);
			}
		} else if (type == MenuBtnType.unlock_char) {
			StartCoroutine(unlock(getIndex(param)));
		} else if (type == MenuBtnType.lv_char) {
			StartCoroutine(levelUp(getIndex(param)));
		}
	}

	/// <summary>
	/// The button parameter is the 1-based character number (a boxed int, or its text); without
	/// one, the current role is meant.
	/// </summary>
	int getIndex(object param) {
		int num;
		if (param == null || !int.TryParse(param.ToString(), out num)) {
			return currentRoleIndex;
		}
		return Mathf.Clamp(num, 1, ROLE_COUNT) - 1;
	}

	IEnumerator unlock(int index) {
		Role role = roles[index];
		if (!role.IsLocked || !PriceController.Instance.Buyable(role.UnlockPrice, true)) {
			yield break;
		}
		yield return StartCoroutine(PriceController.Instance.Buy(role.UnlockPrice, true));
		role.unlock();
		saveData();
		roleDataChanged(index);
	}

	IEnumerator levelUp(int index) {
		Role role = roles[index];
		if (role.IsLocked || role.isMaxLevel() || !PriceController.Instance.Buyable(role.LevelUpPrice, true)) {
			yield break;
		}
		yield return StartCoroutine(PriceController.Instance.Buy(role.LevelUpPrice, true));
		role.levelUp();
		saveData();
		roleDataChanged(index);
	}

	void roleDataChanged(int index) {
		if (OnRoleDataChange != null) {
			OnRoleDataChange(index + 1);
		}
	}

	/// <summary>
	/// A missing or unreadable entry gives role 1 selected and unlocked, the others locked, all at
	/// level 1 (of 10). Role 1 is always unlocked.
	/// </summary>
	public void loadData() {
		roles = new Role[ROLE_COUNT];
		currentRoleIndex = 0;
		string[] param = new string[0];
		if (PlayerPrefs.HasKey("Roles")) {
			param = PlayerPrefs.GetString("Roles").Split(new char[] { ';' });
		}
		for (int i = 0; i < ROLE_COUNT; i++) {
			bool isLocked = i > 0;
			int level = 1;
			try {
				string[] values = param[i + 1].Split(new char[] { '#' });
				isLocked = bool.Parse(values[0]);
				level = Mathf.Clamp(int.Parse(values[1]), 1, 10);
			} catch (Exception) {
			}
			roles[i] = createRole(i, isLocked, level);
		}
		try {
			currentRoleIndex = int.Parse(param[0]);
			if (currentRoleIndex < 0 || currentRoleIndex >= ROLE_COUNT || roles[currentRoleIndex].IsLocked) {
				currentRoleIndex = 0;
			}
		} catch (Exception) {
			currentRoleIndex = 0;
		}
	}

	public void saveData() {
		string data = currentRoleIndex.ToString();
		for (int i = 0; i < roles.Length; i++) {
			data += ";" + roles[i].IsLocked + "#" + roles[i].Level;
		}
		PlayerPrefs.SetString("Roles", data);
	}
}
