using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The equipment attributes and their draw. A draw button (start_draw_equ) carries 0 for the
/// normal draw (nrmBtn), 1 for the premium draw paid as PremiumDraw_coin (preBtn) and 2 for the
/// one paid as PremiumDraw_gem (preBtn_gem), as a boxed int or its text; a draw gives as many
/// attributes as its price's quantity. Saved under "Attributes" as
/// "isLocked#level;isLocked#level;..." with one entry an attribute, in list order.
/// </summary>
public class AttributeController : MonoBehaviour {
	const int ATTRIBUTE_COUNT = 8;

	private static AttributeController instance = null;

	private List<Attribute> attributes;

	private Attribute drawAttribute;
	private string drawMessage = string.Empty;

	void Awake () {
		instance = this;
		init();
		MenuBtn.OnMenuBtn += onButton;
	}

	void OnDestroy() {
		MenuBtn.OnMenuBtn -= onButton;
	}

	/// <summary>
	/// Also works before Awake (the equipment list asks in its own Awake): the object is then
	/// found in the scene and loaded at once.
	/// </summary>
	public static AttributeController getInstance () {
		if (instance == null) {
			instance = FindObjectOfType(typeof(AttributeController)) as AttributeController;
			if (instance != null) {
				instance.init();
			}
		}
		return instance;
	}

	void init() {
		if (attributes == null) {
			loadData();
		}
	}

	/// <summary>
	/// The attribute given by the last draw (the last one of a multiple draw).
	/// </summary>
	public Attribute DrawAttribute {
		get { return drawAttribute; }
	}

	/// <summary>
	/// One line for each attribute given by the last draw.
	/// </summary>
	public string DrawMessage {
		get { return drawMessage; }
	}

	public Attribute getAttribute(int num) {
		return attributes[num];
	}

	public int getAttributeCount() {
		return attributes.Count;
	}

	/// <summary>
	/// The sum of the unlocked attributes' bonuses at their levels.
	/// </summary>
	public Bonus getTotalBonus() {
		Bonus total = new Bonus();
		for (int i = 0; i < attributes.Count; i++) {
			total = total + attributes[i].AttrBonus;
		}
		return total;
	}

	Attribute createAttribute(int index, bool isLocked, int level) {
		Bonus bonus = new Bonus();
		switch (index) {
			case 0:
				bonus.EndScore = 0.02f;
				return new Attribute(index, "Lucky Clover", 1, 10, isLocked, level, "Score +{0}%", 2f, bonus);
			case 1:
				bonus.EndGold = 0.02f;
				return new Attribute(index, "Gold Ring", 1, 10, isLocked, level, "Gold +{0}%", 2f, bonus);
			case 2:
				bonus.Experience = 0.02f;
				return new Attribute(index, "Wise Book", 1, 10, isLocked, level, "Experience +{0}%", 2f, bonus);
			case 3:
				bonus.CoinScore = 0.05f;
				return new Attribute(index, "Coin Charm", 2, 8, isLocked, level, "Coin score +{0}%", 5f, bonus);
			case 4:
				bonus.PropBoostTime = 0.5f;
				return new Attribute(index, "Rocket Boots", 2, 8, isLocked, level, "Boost lasts {0} s longer", 0.5f, bonus);
			case 5:
				bonus.PropMagnetTime = 0.5f;
				return new Attribute(index, "Magnet Glove", 2, 8, isLocked, level, "Magnet lasts {0} s longer", 0.5f, bonus);
			case 6:
				bonus.PropInvisibilityTime = 0.5f;
				return new Attribute(index, "Ghost Cloak", 3, 5, isLocked, level, "Invisibility lasts {0} s longer", 0.5f, bonus);
			default:
				bonus.CoinColor = 0.03f;
				return new Attribute(index, "Rainbow Gem", 3, 5, isLocked, level, "Colour coins +{0}%", 3f, bonus);
		}
	}

	void onButton(MenuBtnType type, object param) {
		if (type == MenuBtnType.start_draw_equ) {
			int kind;
			if (param == null || !int.TryParse(param.ToString(), out kind)) {
				kind = 0;
			}
			if (kind == 1) {
				StartCoroutine(draw(PriceController.PremiumDraw_coin()));
			} else if (kind == 2) {
				StartCoroutine(draw(PriceController.PremiumDraw_gem()));
			} else {
				StartCoroutine(draw(PriceController.NormalDraw()));
			}
		}
	}

	/// <summary>
	/// Nothing is drawn unless the price is paid; then the result view opens.
	/// </summary>
	IEnumerator draw(PriceSingle price) {
		if (!PriceController.Instance.Buyable(price, true)) {
			yield break;
		}
		yield return StartCoroutine(PriceController.Instance.Buy(price, true));

		drawMessage = string.Empty;
		for (int i = 0; i < price.quantity; i++) {
			drawOne();
		}
		saveData();
		MenuController.GetInstance().AddView(UIViewType.Draw_equ_result);
	}

	/// <summary>
	/// Picks among the attributes below their max level (all of them once every one is maxed),
	/// then unlocks the one drawn or levels it up.
	/// </summary>
	void drawOne() {
		List<Attribute> pool = new List<Attribute>();
		for (int i = 0; i < attributes.Count; i++) {
			if (!attributes[i].isMaxLevel()) {
				pool.Add(attributes[i]);
			}
		}
		if (pool.Count == 0) {
			pool.AddRange(attributes);
		}
		drawAttribute = pool[UnityEngine.Random.Range(0, pool.Count)];

		string line;
		if (drawAttribute.IsLocked) {
			drawAttribute.unlock();
			line = drawAttribute.Name + " " + string.Format(Localization.instance.Get("Lv {0}"), drawAttribute.Level);
		} else if (!drawAttribute.isMaxLevel()) {
			drawAttribute.levelUp();
			line = drawAttribute.Name + " " + string.Format(Localization.instance.Get("Lv {0}"), drawAttribute.Level);
		} else {
			line = drawAttribute.Name + " " + string.Format(Localization.instance.Get("MAX_level"), drawAttribute.MaxLevel);
		}
		drawMessage += (drawMessage.Length > 0 ? "\n" : string.Empty) + line;
	}

	/// <summary>
	/// A missing or unreadable entry leaves that attribute locked.
	/// </summary>
	public void loadData() {
		attributes = new List<Attribute>();
		string[] param = new string[0];
		if (PlayerPrefs.HasKey("Attributes")) {
			param = PlayerPrefs.GetString("Attributes").Split(new char[] { ';' });
		}
		for (int i = 0; i < ATTRIBUTE_COUNT; i++) {
			bool isLocked = true;
			int level = 0;
			try {
				string[] values = param[i].Split(new char[] { '#' });
				isLocked = bool.Parse(values[0]);
				level = int.Parse(values[1]);
			} catch (System.Exception) {
				isLocked = true;
				level = 0;
			}
			attributes.Add(createAttribute(i, isLocked, level));
		}
	}

	public void saveData() {
		string data = string.Empty;
		for (int i = 0; i < attributes.Count; i++) {
			data += attributes[i].IsLocked + "#" + attributes[i].Level;
			if (i < attributes.Count - 1) {
				data += ";";
			}
		}
		PlayerPrefs.SetString("Attributes", data);
	}
}
