/*
 * Keeps a local leaderboard made of the player's row and preset bot rows. It is stored in
 * PlayerPrefs under "Ranking" as a timestamp followed by ';'-separated Ranking lines. Awake loads
 * it, falling back to the preset list when the key is missing or unreadable. Each load and each
 * new player score re-sorts the list and numbers the rows 1 to n. If the player is past 20th,
 * their number is replaced with an estimated rank.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RankingListController : MonoBehaviour
{
    private static RankingListController instance = null;

    public List<Ranking> rankingList;

    void Awake()
    {
        instance = this;
        rankingList = new List<Ranking>();
        loadData();
    }

    void OnDestroy()
    {
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public static RankingListController getInstance()
    {
        return instance;
    }

    public void loadData()
    {
        // Replaced by the stored timestamp when one parses.
        double lastChangeTime = UserController.getCurrentTime();
        bool isDataLoaded = false;
        if (PlayerPrefs.HasKey("Ranking"))
        {
            string data = PlayerPrefs.GetString("Ranking");
            try
            {
                string[] param = data.Split(new char[] { ';' });
                lastChangeTime = double.Parse(param[0]);
                // Starts after the timestamp in param[0] and skips empty segments.
                for (int i = 0; i < param.Length - 1; i++)
                {
                    if (!param[i + 1].Equals(string.Empty))
                    {
                        rankingList.Add(new Ranking(param[i+1]));
                    }
                }
                isDataLoaded = true;
            }
            catch (Exception)
            {
            }
        }
        // A parse error partway through also lands here, so any rows already read are cleared
        // before the preset list is added.
        if (!isDataLoaded)
        {
            rankingList.Clear();
            // The preset rows all start at number 1, and resetSelfNumber below renumbers them. The
            // player's row starts with a score of 0.
            rankingList.Add(new Ranking(true, 1, 6, "你", 0));
            rankingList.Add(new Ranking(false, 1, 3, "atm-03567", 35486215));
            rankingList.Add(new Ranking(false, 1, 2, "atm-54132", 25469874));
            rankingList.Add(new Ranking(false, 1, 5, "チハソノ", 15425641));
            rankingList.Add(new Ranking(false, 1, 4, "atm-21927", 12545698));
            rankingList.Add(new Ranking(false, 1, 5, "Hong", 9554752));
            rankingList.Add(new Ranking(false, 1, 4, "9527", 8545871));
            rankingList.Add(new Ranking(false, 1, 2, "atm-23180", 8214521));
            rankingList.Add(new Ranking(false, 1, 1, "coco", 6545445));
            rankingList.Add(new Ranking(false, 1, 1, "atm-00654", 6222311));
            rankingList.Add(new Ranking(false, 1, 5, "atm-91763", 5474854));
            rankingList.Add(new Ranking(false, 1, 6, "ハムヌヌ", 5252646));
            rankingList.Add(new Ranking(false, 1, 6, "vssk", 4854584));
            rankingList.Add(new Ranking(false, 1, 3, "jonh", 4521351));
            rankingList.Add(new Ranking(false, 1, 5, "atm-69512", 4422524));
            rankingList.Add(new Ranking(false, 1, 0, "atm-35412", 3256411));
            rankingList.Add(new Ranking(false, 1, 4, "you5555", 3232659));
            rankingList.Add(new Ranking(false, 1, 0, "atm-99137", 3003321));
            rankingList.Add(new Ranking(false, 1, 2, "ξννξο", 2825222));
            rankingList.Add(new Ranking(false, 1, 2, "atm-82117", 2155421));
            rankingList.Add(new Ranking(false, 1, 2, "atm-84512", 1024545));
        }

        // On the first load of a new day, every bot gains up to 49,999 points and switches to a
        // random character; the save marks the day as done.
        if (!UserController.isTodayTime(lastChangeTime))
        {
            foreach (Ranking r in rankingList)
            {
                if (!r.IsSelf)
                {
                    addScore(r);
                }
            }
            // Saves only when the day changed; a same-day load writes nothing.
            saveData();
        }
        // Expects a self row to exist, which the preset list provides.
        resetSelfNumber();
    }

    [ContextMenu("Save data")]
    public void saveData()
    {
        // The save time is written first so that loadData reads it as param[0].
        string newData = UserController.getCurrentTime().ToString();
        for (int i = 0; i < rankingList.Count; i++)
		{
            newData += ";" + rankingList[i].ToString();
		}
        PlayerPrefs.SetString("Ranking", newData);
    }

    [ContextMenu("Clear data")]
    public void clearData()
    {
        if (PlayerPrefs.HasKey("Ranking"))
        {
            PlayerPrefs.DeleteKey("Ranking");
        }
    }

    public Ranking getRankingByIndex(int index)
    {
        // Clamps the index into range, e.g. -3 gives row 0, and 25 with 21 rows gives row 20.
        index = index < 0 ? 0 : index >= rankingList.Count ? rankingList.Count - 1:index;
        return rankingList[index];
    }

    public Ranking getRankingByNumber(int number)
    {
        foreach (Ranking r in rankingList)
        {
            // Returns the first row with that number, or null when none has it.
            if (r.Number == number)
            {
                return r;
            }
        }
        return null;
    }

    public Ranking getRankingBySelf()
    {
        foreach (Ranking r in rankingList)
        {
            if (r.IsSelf)
            {
                return r;
            }
        }
        return null;
    }

    public void setSelfRankingScore(int character, int score)
    {
        // Needs a self row. The score and character change only when the new score is higher, but
        // the list is re-sorted and saved either way.
        getRankingBySelf().setBestScore(character, score);
        resetSelfNumber();
        saveData();
    }

    void addScore(Ranking ranking)
    {
        // The integer Range excludes its upper bound: a gain of 0 to 49,999 points and a character
        // from 0 to 6.
        int i = UnityEngine.Random.Range(0, 50000);
        ranking.Score += i;
        i = UnityEngine.Random.Range(0, 7);
        ranking.Character = i;
    }

    void sortList()
    {
        // Sorts through Ranking.CompareTo, highest first, then numbers rows from 1 in list order.
        rankingList.Sort();
        for (int i = 0; i < rankingList.Count; i++)
        {
            Ranking r = rankingList[i];
            r.Number = i + 1;
        }
    }

    /// <summary>
    /// A player ranked past 20 is shown a made-up rank based on the score gap to 20th place, 21 at
    /// least. For example, a gap of 123,400 points gives rank 100. This assumes a 20th row exists.
    /// </summary>
    void resetSelfNumber()
    {
        sortList();
        Ranking me = getRankingBySelf();
        // Only the player's Number changes here; the player's row keeps its sorted position in the
        // list.
        if (me.Number > 20)
        {
            Ranking r20 = getRankingByNumber(20);
            me.Number = Math.Max(21, (r20.Score - me.Score) / 1234);
        }
    }
}
