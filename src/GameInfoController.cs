/*
 * Tracks one run's statistics (time, distance, score, experience, coins and powerups, each also
 * split by the powerup active at the time) and turns them into final score, gold and experience
 * using a combined Bonus. Awake subscribes to coin and powerup events, and Update accumulates
 * time, distance, score and experience each frame while the player is actively running. startGame
 * resets the counters and builds totalBonus from consumables, level, role and attributes.
 * finishGame reports the results through ranking, static events and a save, then resets everything
 * including consumables. Consumables set through setConsumables before startGame are folded into
 * that run's totalBonus.
 */
using UnityEngine;

public class GameInfoController : MonoBehaviour {

    private static GameInfoController instance;

    /// <summary>
    /// Static events raised by finishGame. They carry the truncated distance and score, and
    /// OnDailyMission carries the distance plus the three powerup pickup counts.
    /// </summary>
    public static System.Action<int> OnRunDistance;
    public static System.Action<int> OnGetScore;
    public static System.Action<int, int, int, int> OnDailyMission;


    public float time;
    public float distance;
    public float score;
    public float experience;
    public int coin_y;
    public int coin_r;
    public int coin_b;
    public int boost;
    public int invisibility;
    public int magnet;

    public float boost_time;
    public float boost_distance;
    public int boost_coin_y;
    public int boost_coin_r;
    public int boost_coin_b;

    public float invisibility_time;
    public float invisibility_distance;
    public int invisibility_coin_y;
    public int invisibility_coin_r;
    public int invisibility_coin_b;

    public float magnet_time;
    public float magnet_distance;
    public int magnet_coin_y;
    public int magnet_coin_r;
    public int magnet_coin_b;

    public int resurrect_auto;
    public int resurrect_pay;
    
    public bool isUseWine;
    /// <summary>
    /// Consumable modifiers for the next run. They survive clear(false) and are zeroed by
    /// clear(true).
    /// </summary>
    public Bonus consumablesBonus;


    /// <summary>
    /// Rebuilt in startGame and not touched by clear, so after a run it still holds the last run's
    /// bonus.
    /// </summary>
    public Bonus totalBonus;


    public static GameInfoController GetInstance()
    {
        return instance;
    }

    // Use this for initialization
    void Awake()
    {
        instance = this;

        // Static events, so OnDestroy removes these same handlers.
        CoinController.CoinEvent += coinEvent;
        PowerupsController.PowerupEvent += powerupEvent;

        consumablesBonus = new Bonus();
        totalBonus = new Bonus();
    }
    private void OnDestroy()
    {
        CoinController.CoinEvent -= coinEvent;
        PowerupsController.PowerupEvent -= powerupEvent;
    }
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        // Counts only while the game is playing, the player is neither dying nor dead, and the
        // current road cell is a gameplay cell; any other frame adds nothing.
        if (GameController.GetCurrentGameState() == GameController.gameState.playing
            && GameController.GetInstance().getCurrentPlayer().currentAction != PlayerController.playerAction.dying
            && GameController.GetInstance().getCurrentPlayer().currentAction != PlayerController.playerAction.dead
            && RoadCell.IsGameplayCell(RoadController.GetInstance().getCurrentCell().type))
        {
            float deltaTime = Time.deltaTime;
            float distanceTravelledThisFrame = GameController.GetInstance().getCurrentPlayer().distanceTravelledThisFrame;

            this.time += deltaTime;
            this.distance += distanceTravelledThisFrame;
            // For example, 2 units this frame with MultipleScore 1 and GameScore 0.1 adds 2 × 2 ×
            // 1.1 = 4.4.
            this.score += distanceTravelledThisFrame
                * (totalBonus.MultipleScore+1)
                * (totalBonus.GameScore + 1);
            // Grows by a tenth of the distance plus the elapsed seconds: 2 units over 0.02 s adds
            // 0.22.
            this.experience += distanceTravelledThisFrame*0.1f + deltaTime;

            // Only the active powerup's time and distance grow; any other state adds to no
            // per-powerup counter.
            switch (GameController.GetInstance().getCurrentPlayer().getPowerupState())
            {
                case PlayerController.PlayerPowerupState.boost:
                    this.boost_time += deltaTime;
                    this.boost_distance += distanceTravelledThisFrame;
                    break;
                case PlayerController.PlayerPowerupState.invisibility:
                    this.invisibility_time += deltaTime;
                    this.invisibility_distance += distanceTravelledThisFrame;
                    break;
                case PlayerController.PlayerPowerupState.magnet:
                    this.magnet_time += deltaTime;
                    this.magnet_distance += distanceTravelledThisFrame;
                    break;
            }
        }
    }

    /// <summary>
    /// Unlike Update, this has no game-state check, so coins count whenever the event is raised.
    /// Base points are 2 for yellow, 5 for red and 10 for blue, times (CoinScore + 1)(MultipleScore
    /// + 1). A blue coin with CoinScore 0.2 and MultipleScore 0 adds 12.
    /// </summary>
    private void coinEvent(CoinController.CoinValue typ, Vector3 pos)
    {
        PlayerController.PlayerPowerupState state = GameController.GetInstance().getCurrentPlayer().getPowerupState();
        switch (typ)
        {
            case CoinController.CoinValue.Yellow:
                this.coin_y++;
                this.score += 2
                    * (totalBonus.CoinScore + 1)
                    * (totalBonus.MultipleScore + 1);
                if (state == PlayerController.PlayerPowerupState.boost)
                {
                    this.boost_coin_y++;
                }
                else if (state == PlayerController.PlayerPowerupState.invisibility)
                {
                    this.invisibility_coin_y++;
                }
                else if (state == PlayerController.PlayerPowerupState.magnet)
                {
                    this.magnet_coin_y++;
                }
                break;
            case CoinController.CoinValue.Red:
                this.coin_r++;
                this.score += 5
                    * (totalBonus.CoinScore + 1)
                    * (totalBonus.MultipleScore + 1);
                if (state == PlayerController.PlayerPowerupState.boost)
                {
                    this.boost_coin_r++;
                }
                else if (state == PlayerController.PlayerPowerupState.invisibility)
                {
                    this.invisibility_coin_r++;
                }
                else if (state == PlayerController.PlayerPowerupState.magnet)
                {
                    this.magnet_coin_r++;
                }
                break;
            case CoinController.CoinValue.Blue:
                this.coin_b++;
                this.score += 10
                    * (totalBonus.CoinScore + 1)
                    * (totalBonus.MultipleScore + 1);
                if (state == PlayerController.PlayerPowerupState.boost)
                {
                    this.boost_coin_b++;
                }
                else if (state == PlayerController.PlayerPowerupState.invisibility)
                {
                    this.invisibility_coin_b++;
                }
                else if (state == PlayerController.PlayerPowerupState.magnet)
                {
                    this.magnet_coin_b++;
                }
                break;
        }
    }
    /// <summary>
    /// Counts pickups by type and ignores any other type. These three counts are sent to the daily
    /// missions at the end of the run.
    /// </summary>
    private void powerupEvent(PowerupsController.PowerupType typ, Vector3 pos)
    {
        if (typ == PowerupsController.PowerupType.Boost)
        {
            this.boost++;
        }
        else if (typ == PowerupsController.PowerupType.Invisible)
        {
            this.invisibility++;
        }
        else if (typ == PowerupsController.PowerupType.Magnet)
        {
            this.magnet++;
        }
    }

    public void startGame()
    {
        // Clears the counters but keeps consumablesBonus and isUseWine, so consumables chosen
        // before the run apply to it.
        clear(false);
        totalBonus = consumablesBonus
            + UserController.getInstance().LvlBonus
            + RolesController.getInstance().CurrentRole.RoleBonus
            + AttributeController.getInstance().getTotalBonus();
        GiftController.getInstance().addGift(5);
    }
    public void finishGame()
    {
        // Uses the bonus-scaled total, read before clear zeroes score.
        RankingListController.getInstance().setSelfRankingScore(
            RolesController.getInstance().CurrentRoleIndex, getTotalScore());
        if (OnRunDistance != null) OnRunDistance((int)distance);
        if (OnGetScore != null) OnGetScore((int)score);
        if (OnDailyMission != null) OnDailyMission((int)distance, boost, invisibility, magnet);

        UserController.getInstance().saveData();
        // Clears only after reporting, because the events and the save read this run's counters.
        // It also drops the consumables, so they last for one run.
        clear(true);
    }

    public void resurrect(bool isAuto)
    {
        if (isAuto)
            resurrect_auto++;
        else
            resurrect_pay++;
    }
    /// <summary>
    /// Assigns fixed values rather than adding, so choosing the same consumable twice has no extra
    /// effect. Color and Powerup use the broadcast setters to set two and three fields.
    /// </summary>
    public void setConsumables(Values.CS_TYPE type)
    {
        switch (type)
        {
            case Values.CS_TYPE.Wing:
                isUseWine = true;
                break;
            case Values.CS_TYPE.Boost:
                consumablesBonus.BoostStart = 500;
                break;
            case Values.CS_TYPE.Gold:
                consumablesBonus.GameGold = 0.1f;
                break;
            case Values.CS_TYPE.Exp:
                consumablesBonus.Experience = 0.2f;
                break;
            case Values.CS_TYPE.Score:
                consumablesBonus.GameScore = 0.1f;
                break;
            case Values.CS_TYPE.Color:
                consumablesBonus.CoinColor = 0.1f;
                break;
            case Values.CS_TYPE.Powerup:
                consumablesBonus.PropRate = 0.1f;
                break;
        }
    }

    public bool canUseBoost()
    {
        // The starting boost is offered only while BoostStart is positive and the distance is
        // strictly between 10 and 50.
        return totalBonus.BoostStart > 0 && 10 < distance && distance < 50;
    }
    public void useBoost()
    {
        // Zeroes only the run's totalBonus, so the boost can be used once per run;
        // consumablesBonus keeps its value until finishGame.
        totalBonus.BoostStart = 0;
    }

    public bool canUseWin()
    {
        return isUseWine;
    }
    public void useWin()
    {
        isUseWine = false;
    }

    public Bonus getTotalBonus()
    {
        return totalBonus;
    }

    public int getTotalTime() { return (int)time; }
    public int getTotalDistance() { return (int)distance; }
    public int getGameScore() { return (int)score; }
    /// <summary>
    /// Truncates after scaling: score 1000.7 with EndScore 0.2 gives 1200, and getBonusScore then
    /// returns 1200 - 1000 = 200.
    /// </summary>
    public int getTotalScore() {return (int)(score*(totalBonus.EndScore+1));}
    public int getBonusScore() {return getTotalScore() - getGameScore();}
    public int getGameExperience() { return (int)experience; }
    public int getTotalExperience() { return (int)(experience * (totalBonus.Experience + 1)); }
    /// <summary>
    /// Yellow coins are worth 1 gold, red 2 and blue 5. For example, 10 yellow, 3 red and 2 blue
    /// give 26, which GameGold 0.1 makes 28.6, truncated to 28; getTotalGold truncates again after
    /// applying EndGold.
    /// </summary>
    public int getGameGold() {return (int)((coin_y+coin_r*2+coin_b*5)*(totalBonus.GameGold+1));}
    public int getTotalGold() {return (int)(getGameGold()*(totalBonus.EndGold+1));}

    public int getCoinY() {return coin_y;}
    public int getCoinR() {return coin_r;}
    public int getCoinB() {return coin_b;}
    public int getTotalCoin() { return coin_y + coin_r + coin_b; }

    public int getBoostCount() {return boost;}
    public int getBoostTime() { return (int)boost_time; }
    public int getBoostDistance() { return (int)boost_distance; }
    public int getBoostCoinY() {return boost_coin_y;}
    public int getBoostCoinR() {return boost_coin_r;}
    public int getBoostCoinB() {return boost_coin_b;}

    public int getInvisibilityCount() {return invisibility;}
    public int getInvisibilityTime() { return (int)invisibility_time; }
    public int getInvisibilityDistance() { return (int)invisibility_distance; }
    public int getInvisibilityCoinY() {return invisibility_coin_y;}
    public int getInvisibilityCoinR() {return invisibility_coin_r;}
    public int getInvisibilityCoinB() {return invisibility_coin_b;}

    public int getMagnetCount() {return magnet;}
    public int getMagnetTime() { return (int)magnet_time; }
    public int getMagnetDistance() { return (int)magnet_distance; }
    public int getMagnetCoinY() {return magnet_coin_y;}
    public int getMagnetCoinR() {return magnet_coin_r;}
    public int getMagnetCoinB() {return magnet_coin_b;}

    public int getResurrectAuto() {return resurrect_auto;}
    public int getResurrectPay() {return resurrect_pay;}
    public int getTotalResurrect() { return resurrect_auto + resurrect_pay; }

    /// <summary>
    /// With isAll false only the run counters are reset; with true, the wing flag and the
    /// consumables are cleared as well.
    /// </summary>
    private void clear(bool isAll)
    {
        time = 0;
        distance = 0;
        score = 0;
        experience = 0;
        coin_y = 0;
        coin_r = 0;
        coin_b = 0;
        boost = 0;
        invisibility = 0;
        magnet = 0;

        boost_time = 0;
        boost_distance = 0;
        boost_coin_y = 0;
        boost_coin_r = 0;
        boost_coin_b = 0;

        invisibility_time = 0;
        invisibility_distance = 0;
        invisibility_coin_y = 0;
        invisibility_coin_r = 0;
        invisibility_coin_b = 0;

        magnet_time = 0;
        magnet_distance = 0;
        magnet_coin_y = 0;
        magnet_coin_r = 0;
        magnet_coin_b = 0;

        resurrect_auto = 0;
        resurrect_pay = 0;

        if (isAll)
        {
            isUseWine = false;
            consumablesBonus.clear();
        }
    }
}
