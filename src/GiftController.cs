/*
 * Tracks the gift points a player earns, capped at 600 per day, and turns each full 100 points
 * into one random reward draw. The daily count and point total are stored in PlayerPrefs under
 * "Gift" as "time;today;total" and loaded in Awake. The first load on a new day resets the daily
 * count and grants 100 points. A gift_draw menu press runs a draw: it picks a GiftType, hands the
 * reward to UserController, shows a popup built from the name and sprite lookups, spends 100
 * points, raises OnDrawnGift and saves. The drawn type is kept in a field, so getRandomGift must
 * run before the reward, name and sprite helpers read it.
 */
using UnityEngine;
using System;

public class GiftController : MonoBehaviour
{
    /// <summary>
    /// Raised after a successful draw, once the 100 points are already deducted but before they are
    /// saved, so listeners reading TotalGift see the new value.
    /// </summary>
    public static Action OnDrawnGift;

    /// <summary>
    /// getRandomGift gives each of these fifteen values equal odds. A new value needs a branch
    /// there and a case in receiveAndSaveGift, getGiftSpriteName and getGiftName.
    /// </summary>
    public enum GiftType
    {
        Cs_Wing,Cs_Boost,Cs_Gold,Cs_Exp,Cs_Score,Cs_Color,Cs_Powerup,
        Gold_1000, Gold_1500, Gold_2500, Gold_5000, Gold_7500,
        Gem_1, Gem_5, Gem_10,
    }

    private static GiftController instance = null;

    /// <summary>
    /// Points credited since the last day change; addGift keeps this at or below 600.
    /// </summary>
    private int todayGift;
    /// <summary>
    /// Unspent points; each draw consumes 100 of them.
    /// </summary>
    private int totalGift;

    /// <summary>
    /// Result of the latest getRandomGift, read by receiveAndSaveGift, getGiftSpriteName and
    /// getGiftName.
    /// </summary>
    private GiftType drawGiftType;

    public int TotalGift
    {
        get { return totalGift; }
    }

    public int GiftDrawCount
    {
        // Whole draws available, e.g. 250 points gives 2.
        get { return totalGift/100;}
    }

    public float GiftProgress
    {
        // Progress toward the next draw from 0 to just under 1, e.g. 250 points gives 50 / 100 =
        // 0.5.
        get { return (totalGift%100) / 100f; }
    }

    void Awake ( )
	{
		// The last GiftController to run Awake is the one getInstance returns.
		instance = this;
	    // Removed again in OnDestroy, so a destroyed controller stops receiving menu events.
	    MenuBtn.OnMenuBtn += onButton;
        loadData();
	}

    void OnDestroy()
    {
        MenuBtn.OnMenuBtn -= onButton;
    }

    void Start ( )
	{
	}

	void Update ( )
	{
	}

	public static GiftController getInstance ( )
	{
		return instance;
	}

    public void loadData()
    {
        bool isDataLoaded = false;
        if (PlayerPrefs.HasKey("Gift"))
        {
            string data = PlayerPrefs.GetString("Gift");
            try
            {
                string[] param = data.Split(new char[] { ';' });
                // A missing field or a number that cannot be parsed throws, and the catch falls
                // back to zero counts below.
                double dataTime = double.Parse(param[0]);
                todayGift = int.Parse(param[1]);
                totalGift = int.Parse(param[2]);
                // A save from an earlier day resets the daily count and grants the 100-point daily
                // bonus. addGift also saves with the current time, so later loads on the same day
                // skip this branch.
                if (!UserController.isTodayTime(dataTime))//前一天
                {
                    todayGift = 0;
                    addGift(100);
                }
                
                isDataLoaded = true;
            }
            catch (Exception)
            {
                isDataLoaded = false;
            }
        }
        // Also covers a parse that failed partway through, so partly read values are never kept.
        if (!isDataLoaded)
        {
            todayGift = 0;
            totalGift = 0;
        }
    }

    [ContextMenu("Save data")]
    public void saveData()
    {
        // The field order must match the order loadData parses: time, then today's count, then the
        // total.
        string data = UserController.getCurrentTime() + ";" + todayGift + ";" + totalGift;
        PlayerPrefs.SetString("Gift", data);
    }

    [ContextMenu("Clear data")]
    public void clearData()
    {
        // Only the stored key is deleted; the counts in memory stay until loadData runs again.
        if (PlayerPrefs.HasKey("Gift"))
        {
            PlayerPrefs.DeleteKey("Gift");
        }
    }

    /// <summary>
    /// Only gift_draw changes state; to_gift_draw just logs.
    /// </summary>
    void onButton(MenuBtnType type,object param)
    {
        if (type == MenuBtnType.gift_draw)
        {
            onDrawGift();
        }
        else if (type == MenuBtnType.to_gift_draw)
        {
            Debug.Log("to_gift_draw");
        }
    }

    public void addGift(int gift)
    {
        // Clamps the credit so todayGift never passes 600. With todayGift at 550, adding 100
        // credits 50; at 600 it credits 0. Every call saves, even when nothing was credited.
        gift = gift > 600 - todayGift ? 600 - todayGift : gift;
        todayGift += gift;
        totalGift += gift;
        saveData();
    }

    void onDrawGift()
    {
        // Below 100 points the press does nothing.
        if (totalGift >= 100)
        {
            // Must come first, because the three following calls read drawGiftType.
            getRandomGift();
            receiveAndSaveGift();
            MenuController.GetInstance().ShowPicturePopup(string.Format(Localization.instance.Get("gift_receive_msg"), getGiftName()),
                getGiftSpriteName(), Localization.instance.Get("Congratulations!"));
            // Spent only after the reward is granted and shown. The saveData below persists the
            // deduction; UserController's data was already saved inside receiveAndSaveGift.
            totalGift -= 100;
            if (OnDrawnGift != null)
            {
                OnDrawnGift();
            }
            saveData();
        }
    }

    void getRandomGift()
    {
        // The integer Range excludes its upper bound, giving 0 to 14, so each gift type has a 1 in
        // 15 chance. The final else only handles values outside that range.
        int i = UnityEngine.Random.Range(0, 15);
        if (i == 0)
        {
            drawGiftType = GiftType.Cs_Wing;
        }
        else if (i == 1)
        {
            drawGiftType = GiftType.Cs_Boost;
        }
        else if (i == 2)
        {
            drawGiftType = GiftType.Cs_Gold;
        }
        else if (i == 3)
        {
            drawGiftType = GiftType.Cs_Exp;
        }
        else if (i == 4)
        {
            drawGiftType = GiftType.Cs_Score;
        }
        else if (i == 5)
        {
            drawGiftType = GiftType.Cs_Color;
        }
        else if (i == 6)
        {
            drawGiftType = GiftType.Cs_Powerup;
        }
        else if (i == 7)
        {
            drawGiftType = GiftType.Gold_1000;
        }
        else if (i == 8)
        {
            drawGiftType = GiftType.Gold_1500;
        }
        else if (i == 9)
        {
            drawGiftType = GiftType.Gold_2500;
        }
        else if (i == 10)
        {
            drawGiftType = GiftType.Gold_5000;
        }
        else if (i == 11)
        {
            drawGiftType = GiftType.Gold_7500;
        }
        else if (i == 12)
        {
            drawGiftType = GiftType.Gem_1;
        }
        else if (i == 13)
        {
            drawGiftType = GiftType.Gem_5;
        }
        else if (i == 14)
        {
            drawGiftType = GiftType.Gem_10;
        }
        else
        {
            drawGiftType = GiftType.Gold_1000;
        }
    }

    /// <summary>
    /// Each consumable GiftType case passes the Values.CS_TYPE of the same name. Keep
    /// getGiftSpriteName and getGiftName consistent with them.
    /// </summary>
    void receiveAndSaveGift()
    {
        // Each consumable is granted once. Gold and gem amounts match the numbers in the value
        // names.
        switch (drawGiftType)
        {
            case GiftType.Cs_Wing:
                UserController.getInstance().addConsumable(Values.CS_TYPE.Wing,1);
                break;
            case GiftType.Cs_Boost:
                UserController.getInstance().addConsumable(Values.CS_TYPE.Boost, 1);
                break;
            case GiftType.Cs_Gold:
                UserController.getInstance().addConsumable(Values.CS_TYPE.Gold, 1);
                break;
            case GiftType.Cs_Exp:
                UserController.getInstance().addConsumable(Values.CS_TYPE.Exp, 1);
                break;
            case GiftType.Cs_Score:
                UserController.getInstance().addConsumable(Values.CS_TYPE.Score, 1);
                break;
            case GiftType.Cs_Color:
                UserController.getInstance().addConsumable(Values.CS_TYPE.Color, 1);
                break;
            case GiftType.Cs_Powerup:
                UserController.getInstance().addConsumable(Values.CS_TYPE.Powerup, 1);
                break;
            case GiftType.Gold_1000:
                UserController.getInstance().addGold(1000);
                break;
            case GiftType.Gold_1500:
                UserController.getInstance().addGold(1500);
                break;
            case GiftType.Gold_2500:
                UserController.getInstance().addGold(2500);
                break;
            case GiftType.Gold_5000:
                UserController.getInstance().addGold(5000);
                break;
            case GiftType.Gold_7500:
                UserController.getInstance().addGold(7500);
                break;
            case GiftType.Gem_1:
                UserController.getInstance().addGem(1);
                break;
            case GiftType.Gem_10:
                UserController.getInstance().addGem(10);
                break;
            case GiftType.Gem_5:
                UserController.getInstance().addGem(5);
                break;

        }

        // Saves the player's data now, so the reward is stored apart from the gift points saved
        // later in onDrawGift.
        UserController.getInstance().saveData();
    }

    string getGiftSpriteName()
    {
        // All gold amounts share one icon and all gem amounts share another. A value without a
        // case returns an empty string.
        switch (drawGiftType)
        {
            case GiftType.Cs_Wing:
                return "ui_booster_Wing";
            case GiftType.Cs_Boost:
                return "ui_booster_Sprint";
            case GiftType.Cs_Gold:
                return "ui_booster_Money";
            case GiftType.Cs_Exp:
                return "ui_booster_EXP_2x";
            case GiftType.Cs_Score:
                return "ui_booster_Score";
            case GiftType.Cs_Color:
                return "ui_booster_Coin";
            case GiftType.Cs_Powerup:
                return "ui_booster_PowerUp Duration";
            case GiftType.Gold_1000:
            case GiftType.Gold_1500:
            case GiftType.Gold_2500:
            case GiftType.Gold_5000:
            case GiftType.Gold_7500:
                return "ui_icon_coin";
            case GiftType.Gem_1:
            case GiftType.Gem_5:
            case GiftType.Gem_10:
                return "ui_icon_gem";
            default:
                return string.Empty;
        }
    }

    string getGiftName()
    {
        // The returned name is inserted into the localized "gift_receive_msg" format. These
        // strings are fixed literals and are not looked up through Localization.
        switch (drawGiftType)
        {
            case GiftType.Cs_Wing:
                return "道具：天空之翼";
            case GiftType.Cs_Boost:
                return "道具：起动加速";
            case GiftType.Cs_Gold:
                return "道具：金钱加成";
            case GiftType.Cs_Exp:
                return "道具：经验加成";
            case GiftType.Cs_Score:
                return "道具：得分加成";
            case GiftType.Cs_Color:
                return "道具：颜色金币";
            case GiftType.Cs_Powerup:
                return "道具：游戏道具";
            case GiftType.Gold_1000:
                return "金币 x1000";
            case GiftType.Gold_1500:
                return "金币 x1500";
            case GiftType.Gold_2500:
                return "金币 x2500";
            case GiftType.Gold_5000:
                return "金币 x5000";
            case GiftType.Gold_7500:
                return "金币 x7500";
            case GiftType.Gem_1:
                return "宝石 x1";
            case GiftType.Gem_5:
                return "宝石 x5";
            case GiftType.Gem_10:
                return "宝石 x10";
            default:
                return string.Empty;
        }
    }
}
