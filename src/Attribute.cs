using UnityEngine;

/// <summary>
/// One equipment attribute: locked until it is drawn, then levelled up by later draws up to
/// maxLevel. Its bonus is levelBonus times the level, and its description shows describeStep times
/// the level.
/// </summary>
public class Attribute {
	private int id;
	private string name;
	private int grade;
	private int maxLevel;
	private bool isLocked;
	private int level;
	private string bonusDescribe;
	private float describeStep;
	private Bonus levelBonus;

	public Attribute(int id, string name, int grade, int maxLevel, bool isLocked, int level,
		string bonusDescribe, float describeStep, Bonus levelBonus) {
		this.id = id;
		this.name = name;
		this.grade = grade;
		this.maxLevel = maxLevel;
		this.isLocked = isLocked;
		this.level = level;
		this.bonusDescribe = bonusDescribe;
		this.describeStep = describeStep;
		this.levelBonus = levelBonus;
	}

	public string Name {
		get { return name; }
	}

	/// <summary>
	/// A locked attribute describes its first level.
	/// </summary>
	public string BonusDescribe {
		get { return string.Format(bonusDescribe, describeStep * Mathf.Clamp(level, 1, maxLevel)); }
	}

	public int MaxLevel {
		get { return maxLevel; }
	}

	public bool IsLocked {
		get { return isLocked; }
	}

	public int Level {
		get { return level; }
	}

	public string Icon {
		get { return "ui_equ_" + (id + 1).ToString("00"); }
	}

	public string getGradeIcon() {
		return "ui_equ_grade_" + grade;
	}

	/// <summary>
	/// Nothing while locked.
	/// </summary>
	public Bonus AttrBonus {
		get { return isLocked ? new Bonus() : levelBonus * level; }
	}

	public bool isMaxLevel() {
		return !isLocked && level >= maxLevel;
	}

	public void unlock() {
		if (!isLocked) {
			return;
		}
		isLocked = false;
		level = 1;
	}

	public void levelUp() {
		if (isLocked || level >= maxLevel) {
			return;
		}
		level++;
	}
}
