/// <summary>
/// Holds one playable character's fixed data, together with its lock state and level. Bonuses grow
/// linearly: RoleBonus is the base plus the per-level bonus times the level. The two describe
/// properties fill a text template by id with the values for the current and the next level.
/// Level-up prices come from per-level arrays indexed by level minus one. unlock and levelUp only
/// change state and charge nothing.
/// </summary>
public class Role
{
    private int id;
    private string name;
    private string grade;
    private int maxLevel;
    private bool isLocked;
    private int level;
    private string bonusDescribe;

    private Bonus baseBonus;
    private Bonus levelBonus;

    /// <summary>
    /// Indexed by level - 1, and read only below maxLevel, so each array needs at least maxLevel -
    /// 1 entries.
    /// </summary>
    private int[] levelUpGold;
    private int[] levelUpGem;

    private PriceSingle unlockPrice;

    public Role(int id, string name, string grade, 
        int maxLevel, bool isLocked, int level, string bonusDescribe, 
        Bonus baseBonus, Bonus levelBonus, 
        int[] levelUpGold, int[] levelUpGem,
        PriceSingle unlockPrice)
    {
        this.id = id;
        this.name = name;
        this.grade = grade;
        this.maxLevel = maxLevel;
        this.isLocked = isLocked;
        this.level = level;
        this.bonusDescribe = bonusDescribe;

        this.baseBonus = baseBonus;
        this.levelBonus = levelBonus;

        this.levelUpGold = levelUpGold;
        this.levelUpGem = levelUpGem;

        this.unlockPrice = unlockPrice;
    }

    public int ID
    {
        get { return id; }
    }

    public string Name
    {
        get
        {
            return name;
        }
    }

    public string Grade
    {
        get
        {
            return grade;
        }
    }

    public int MaxLevel
    {
        get { return maxLevel; }
    }

    public bool IsLocked
    {
        get
        {
            return isLocked;
        }
    }

    public int Level
    {
        get 
        {
            return level;
        }
    }

    public string BonusDescribe
    {
        get 
        {
            // Ids 1 to 6 each have their own linear formula. Id 0 and any id outside 1 to 6 return
            // the template unfilled.
            if (id == 0)
            {
                return bonusDescribe;
            }
            else if (id == 1)
            {
                // At level 3, 10 + 2 * 2 fills in 14.
                return string.Format(bonusDescribe, 10 + (level - 1) * 2);
            }
            else if (id == 2)
            {
                return string.Format(bonusDescribe, 100 + (level - 1) * 20);
            }
            else if (id == 3)
            {
                return string.Format(bonusDescribe, 5 + (level - 1) * 2);
            }
            else if (id == 4)
            {
                return string.Format(bonusDescribe, 5 + (level - 1) * 2);
            }
            else if (id == 5)
            {
                // Fills two placeholders. At level 2 these are 1.5 and 12; at level 3 they are 2
                // and 14.
                return string.Format(bonusDescribe, 1 + (level - 1) * 0.5f, 10 + (level - 1) * 2);
            }
            else if (id == 6)
            {
                return string.Format(bonusDescribe, 5 + (level - 1) * 1, 200 + (level - 1) * 50);
            }

            return bonusDescribe; 
        }
    }

    public string NextBonusDescribe
    {
        get
        {
            // Uses the same formulas with level in place of level - 1, giving the values for one
            // level higher, e.g. id 1 at level 3 gives 16.
            if (id == 0)
            {
                return bonusDescribe;
            }
            else if (id == 1)
            {
                return string.Format(bonusDescribe, 10 + level * 2);
            }
            else if (id == 2)
            {
                return string.Format(bonusDescribe, 100 + level * 20);
            }
            else if (id == 3)
            {
                return string.Format(bonusDescribe, 5 + level * 2);
            }
            else if (id == 4)
            {
                return string.Format(bonusDescribe, 5 + level * 2);
            }
            else if (id == 5)
            {
                return string.Format(bonusDescribe, 1 + level * 0.5f, 10 + level * 2);
            }
            else if (id == 6)
            {
                return string.Format(bonusDescribe, 5 + level * 1, 200 + level * 50);
            }

            return bonusDescribe;
        }
    }

    public Bonus RoleBonus
    {
        get 
        {
            // Relies on the + and * operators that Bonus defines. At level 3 this is the base plus
            // three times levelBonus.
            return baseBonus + levelBonus * level;
        }
    }

    public PriceSingle LevelUpPrice
    {
        get
        {
            // Level 2 reads index 1 of each array. At max level a default PriceSingle is returned
            // and the arrays are not read.
            if (!isMaxLevel())
            {
                return new PriceSingle(
                levelUpGold[level - 1],
                levelUpGem[level - 1]);
            }
            else
            {
                return new PriceSingle();
            }
        }
    }

    public PriceSingle UnlockPrice
    {
        get
        {
            return unlockPrice;
        }
    }

    /// <summary>
    /// Only clears the flag; UnlockPrice is not charged here.
    /// </summary>
    public void unlock()
    {
        if (!isLocked)
        {
            return;
        }
        this.isLocked = false;
    }

    public bool isMaxLevel()
    {
        return level >= maxLevel;
    }

    public void levelUp()
    {
        // A locked role or a role at maxLevel is left unchanged, and no price is charged either
        // way.
        if (isLocked||level >= maxLevel)
        {
            return;
        }
        level++;
    }
}
