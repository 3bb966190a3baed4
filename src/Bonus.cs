/*
 * Holds a set of numeric game modifiers and combines them with arithmetic, so that modifiers from
 * several sources can be merged into one value. Each field is a plain number with a matching
 * read/write property. PropRate, PropTime and CoinColor are broadcast setters that write one value
 * into a group of related fields. The +, - and * operators each build a fresh Bonus from a zeroed
 * one and fill it field by field, and they only read their operands. GameInfoController adds four
 * such objects into its totalBonus at game start and reads several fields as fractions added to 1,
 * so 0 means no change and 0.1 means ten percent more.
 */
using UnityEngine;

public class Bonus{

    /// <summary>
    /// Extra experience as a fraction: getTotalExperience multiplies the run's experience by
    /// (experience + 1).
    /// </summary>
    private float experience;
    /// <summary>
    /// gameGold scales the coin-based gold, and endGold then scales that result again. With both at
    /// 0.1, 100 gold becomes 110 and then 121.
    /// </summary>
    private float gameGold;
    private float endGold;
    /// <summary>
    /// gameScore multiplies the score earned from distance each frame as (gameScore + 1). endScore
    /// scales the whole run score once at the end, so endScore 0.2 turns 1000 into 1200.
    /// </summary>
    private float gameScore;
    private float endScore;
    /// <summary>
    /// Multiplies the points from each picked coin as (coinScore + 1).
    /// </summary>
    private float coinScore;

    /// <summary>
    /// Integer multiplier used as (multipleScore + 1) on both distance score and coin score, so a
    /// value of 1 doubles both.
    /// </summary>
    private int multipleScore;
    /// <summary>
    /// Integer gate for the starting boost: GameInfoController allows that boost only while this is
    /// above zero, and one consumable sets it to 500.
    /// </summary>
    private int boostStart;
    /// <summary>
    /// The three powerup rates can be set one at a time, or all together through PropRate.
    /// </summary>
    private float propBoostRate;
    private float propMagnetRate;
    private float propInvisibilityRate;
    private float propBoostTime;
    private float propMagnetTime;
    private float propInvisibilityTime;
    /// <summary>
    /// coinRed and coinBlue can be set one at a time, or both together through CoinColor.
    /// </summary>
    private float coinRed;
    private float coinBlue;
    private float gemRate;
    private float resurrectAuto;
    private int resurrectPayGem;

    /// <summary>
    /// Starts every field at zero through clear. The operators build on this constructor, so each
    /// result starts from zero before its fields are filled.
    /// </summary>
    public Bonus(){
        clear();
    }

    /// <summary>
    /// Stores the arguments in the same order as the fields are declared, with no checks or
    /// clamping.
    /// </summary>
    public Bonus(float experience, float gameGold, float endGold, float gameScore, float endScore, float coinScore, int multipleScore,
        int boostStart, float propBoostRate, float propMagnetRate, float propInvisibilityRate, float propBoostTime, float propMagnetTime, float propInvisibilityTime,
        float coinRed, float coinBlue, float gemRate, float resurrectAuto, int resurrectPayGem)
    {
        this.experience = experience;
        this.gameGold = gameGold;
        this.endGold = endGold;
        this.gameScore = gameScore;
        this.endScore = endScore;
        this.coinScore = coinScore;
        this.multipleScore = multipleScore;
        this.boostStart = boostStart;
        this.propBoostRate = propBoostRate;
        this.propMagnetRate = propMagnetRate;
        this.propInvisibilityRate = propInvisibilityRate;
        this.propBoostTime = propBoostTime;
        this.propMagnetTime = propMagnetTime;
        this.propInvisibilityTime = propInvisibilityTime;
        this.coinRed = coinRed;
        this.coinBlue = coinBlue;
        this.gemRate = gemRate;
        this.resurrectAuto = resurrectAuto;
        this.resurrectPayGem = resurrectPayGem;
    }

    public float Experience
    {
        get
        {
            return experience;
        }

        set
        {
            experience = value;
        }
    }

    public float GameGold
    {
        get
        {
            return gameGold;
        }

        set
        {
            gameGold = value;
        }
    }

    public float EndGold
    {
        get
        {
            return endGold;
        }

        set
        {
            endGold = value;
        }
    }

    public float GameScore
    {
        get
        {
            return gameScore;
        }

        set
        {
            gameScore = value;
        }
    }

    public float EndScore
    {
        get
        {
            return endScore;
        }

        set
        {
            endScore = value;
        }
    }

    public float CoinScore
    {
        get
        {
            return coinScore;
        }

        set
        {
            coinScore = value;
        }
    }

    public int MultipleScore
    {
        get
        {
            return multipleScore;
        }

        set
        {
            multipleScore = value;
        }
    }

    public int BoostStart
    {
        get
        {
            return boostStart;
        }

        set
        {
            boostStart = value;
        }
    }

    public float PropBoostRate
    {
        get
        {
            return propBoostRate;
        }

        set
        {
            propBoostRate = value;
        }
    }

    public float PropMagnetRate
    {
        get
        {
            return propMagnetRate;
        }

        set
        {
            propMagnetRate = value;
        }
    }

    public float PropInvisibilityRate
    {
        get
        {
            return propInvisibilityRate;
        }

        set
        {
            propInvisibilityRate = value;
        }
    }

    /// <summary>
    /// The getter is private and returns 0, so in practice this is a setter that writes all three
    /// powerup rates in one assignment. For example, PropRate = 0.1f sets the boost, magnet and
    /// invisibility rates to 0.1.
    /// </summary>
    public float PropRate
    {
        private get {return 0;}
        set
        {
            propBoostRate = value;
            propMagnetRate = value;
            propInvisibilityRate = value;
        }
    }

    public float PropBoostTime
    {
        get
        {
            return propBoostTime;
        }

        set
        {
            propBoostTime = value;
        }
    }

    public float PropMagnetTime
    {
        get
        {
            return propMagnetTime;
        }

        set
        {
            propMagnetTime = value;
        }
    }

    public float PropInvisibilityTime
    {
        get
        {
            return propInvisibilityTime;
        }

        set
        {
            propInvisibilityTime = value;
        }
    }

    /// <summary>
    /// Write-side shortcut like PropRate: one assignment sets the boost, magnet and invisibility
    /// times to the same value, and the private getter just returns 0.
    /// </summary>
    public float PropTime
    {
        private get {return 0;}
        set
        {
            propBoostTime = value;
            propMagnetTime = value;
            propInvisibilityTime = value;
        }
    }

    public float CoinRed
    {
        get
        {
            return coinRed;
        }

        set
        {
            coinRed = value;
        }
    }

    public float CoinBlue
    {
        get
        {
            return coinBlue;
        }

        set
        {
            coinBlue = value;
        }
    }

    /// <summary>
    /// Write-side shortcut that sets coinRed and coinBlue to the same value; the private getter
    /// returns 0.
    /// </summary>
    public float CoinColor
    {
        private get {return 0;}
        set
        {
            coinRed = value;
            coinBlue = value;
        }
    }

    public float GemRate
    {
        get
        {
            return gemRate;
        }

        set
        {
            gemRate = value;
        }
    }

    public float ResurrectAuto
    {
        get
        {
            return resurrectAuto;
        }

        set
        {
            resurrectAuto = value;
        }
    }

    public int ResurrectPayGem
    {
        get
        {
            return resurrectPayGem;
        }

        set
        {
            resurrectPayGem = value;
        }
    }

    /// <summary>
    /// Resets the modifiers listed below to zero so the object can be reused. GameInfoController
    /// calls this on its consumables bonus when a run ends.
    /// </summary>
    public void clear()
    {
        experience = 0;
        gameGold = 0;
        endGold = 0;
        gameScore = 0;
        endScore = 0;
        coinScore = 0;

        boostStart = 0;
        propBoostRate = 0;
        propMagnetRate = 0;
        propInvisibilityRate = 0;
        propBoostTime = 0;
        propMagnetTime = 0;
        propInvisibilityTime = 0;
        coinRed = 0;
        coinBlue = 0;
        gemRate = 0;
        resurrectAuto = 0;
        resurrectPayGem = 0;
    }

    /// <summary>
    /// Sums two bonuses field by field into a new object. A null operand throws
    /// NullReferenceException when its fields are read. Fractions add rather than compound:
    /// gameScore 0.1 plus 0.2 gives 0.3, a multiplier of 1.3 rather than 1.1 × 1.2 = 1.32.
    /// </summary>
    public static Bonus operator +(Bonus bonus1, Bonus bonus2){
        return new Bonus()
        {
            experience = bonus1.experience+bonus2.experience,
            gameGold = bonus1.gameGold+bonus2.gameGold,
            endGold = bonus1.endGold+bonus2.endGold,
            gameScore = bonus1.gameScore+bonus2.gameScore,
            endScore = bonus1.endScore+bonus2.endScore,
            coinScore = bonus1.coinScore+bonus2.coinScore,

            boostStart = bonus1.boostStart+bonus2.boostStart,
            propBoostRate = bonus1.propBoostRate+bonus2.propBoostRate,
            propMagnetRate = bonus1.propMagnetRate+bonus2.propMagnetRate,
            propInvisibilityRate = bonus1.propInvisibilityRate+bonus2.propInvisibilityRate,
            propBoostTime = bonus1.propBoostTime+bonus2.propBoostTime,
            propMagnetTime = bonus1.propMagnetTime+bonus2.propMagnetTime,
            propInvisibilityTime = bonus1.propInvisibilityTime+bonus2.propInvisibilityTime,
            coinRed = bonus1.coinRed+bonus2.coinRed,
            coinBlue = bonus1.coinBlue+bonus2.coinBlue,
            gemRate = bonus1.gemRate+bonus2.gemRate,
            resurrectAuto = bonus1.resurrectAuto+bonus2.resurrectAuto,
            resurrectPayGem = bonus1.resurrectPayGem+bonus2.resurrectPayGem
        };
    }

    /// <summary>
    /// Subtracts field by field into a new object. Results can go negative: 0.1 - 0.3 gives -0.2,
    /// which turns a (x + 1) multiplier into 0.8.
    /// </summary>
    public static Bonus operator -(Bonus bonus1, Bonus bonus2)
    {
        return new Bonus()
        {
            experience = bonus1.experience - bonus2.experience,
            gameGold = bonus1.gameGold - bonus2.gameGold,
            endGold = bonus1.endGold - bonus2.endGold,
            gameScore = bonus1.gameScore - bonus2.gameScore,
            endScore = bonus1.endScore - bonus2.endScore,
            coinScore = bonus1.coinScore - bonus2.coinScore,

            boostStart = bonus1.boostStart - bonus2.boostStart,
            propBoostRate = bonus1.propBoostRate - bonus2.propBoostRate,
            propMagnetRate = bonus1.propMagnetRate - bonus2.propMagnetRate,
            propInvisibilityRate = bonus1.propInvisibilityRate - bonus2.propInvisibilityRate,
            propBoostTime = bonus1.propBoostTime - bonus2.propBoostTime,
            propMagnetTime = bonus1.propMagnetTime - bonus2.propMagnetTime,
            propInvisibilityTime = bonus1.propInvisibilityTime - bonus2.propInvisibilityTime,
            coinRed = bonus1.coinRed - bonus2.coinRed,
            coinBlue = bonus1.coinBlue - bonus2.coinBlue,
            gemRate = bonus1.gemRate - bonus2.gemRate,
            resurrectAuto = bonus1.resurrectAuto - bonus2.resurrectAuto,
            resurrectPayGem = bonus1.resurrectPayGem - bonus2.resurrectPayGem
        };
    }

    /// <summary>
    /// Scales by an integer into a new object. Float fields are multiplied as floats and integer
    /// fields with int arithmetic, so a large m can make the int fields wrap in the default
    /// unchecked context.
    /// </summary>
    public static Bonus operator *(Bonus bonus, int m)
    {
        return new Bonus()
        {
            experience = bonus.experience * m,
            gameGold = bonus.gameGold * m,
            endGold = bonus.endGold * m,
            gameScore = bonus.gameScore * m,
            endScore = bonus.endScore * m,
            coinScore = bonus.coinScore * m,

            boostStart = bonus.boostStart * m,
            propBoostRate = bonus.propBoostRate * m,
            propMagnetRate = bonus.propMagnetRate * m,
            propInvisibilityRate = bonus.propInvisibilityRate * m,
            propBoostTime = bonus.propBoostTime * m,
            propMagnetTime = bonus.propMagnetTime * m,
            propInvisibilityTime = bonus.propInvisibilityTime * m,
            coinRed = bonus.coinRed * m,
            coinBlue = bonus.coinBlue * m,
            gemRate = bonus.gemRate * m,
            resurrectAuto = bonus.resurrectAuto * m,
            resurrectPayGem = bonus.resurrectPayGem * m
        };
    }

}
