/*
 * Keeps five fixed daily missions, restores their progress from PlayerPrefs for the current day,
 * and advances them when GameInfoController reports a finished run. Awake creates the array,
 * subscribes to GameInfoController.OnDailyMission and loads saved progress. Each report then adds
 * progress, mails the reward for any mission that has just completed, raises
 * OnDailyMissioListUpdated and saves. The saved value is one string: a timestamp followed by the
 * five progress values, separated by semicolons.
 */
using UnityEngine;

public class DailyMissionController : MonoBehaviour {

    /// <summary>
    /// Raised after each run's progress update, before that progress is saved.
    /// </summary>
    public static System.Action OnDailyMissioListUpdated;
    private static DailyMissionController instance;

    private DailyMission[] dailyMissions;
    //---------------------------------------------------
    //---------------------------------------------------
    //Methods for/from Monobehavior

    public DailyMissionController(){
    }
    private void Awake()
    {
        // getInstance returns null until this runs, and returns the most recently awoken
        // controller if there are several.
        instance = this;

        // The array must be sized before loadData, which reads its Length to parse the saved
        // progress and build the missions.
        dailyMissions = new DailyMission[5];
        // This is a static event, so the handler is removed in OnDestroy; otherwise the event
        // would keep calling into a destroyed controller.
        GameInfoController.OnDailyMission += onGameData;

        loadData();
    }
    private void OnDestroy()
    {
        GameInfoController.OnDailyMission -= onGameData;
    }
    void Start () {
    }
    // Update is called once per frame
    void Update () {
    }

    //---------------------------------------------------
    //---------------------------------------------------
    //Public methods

    public static DailyMissionController getInstance()
    {
        return instance;
    }

    /// <summary>
    /// Parses the stored string: "T;3;4200;10;0;7" gives progress 3, 4200, 10, 0 and 7 when
    /// UserController.isTodayTime accepts T. A timestamp from another day, a missing key, too few
    /// parts or any parse error leaves all five at 0, so progress starts over each day.
    /// </summary>
    public void loadData()
    {
        int[] temp = new int[dailyMissions.Length];
        bool isExist = false;
        if (PlayerPrefs.HasKey("DailyMission"))
        {
            string v = PlayerPrefs.GetString("DailyMission");
            try
            {
                string[] spl = v.Split(';');
                double time = double.Parse(spl[0]);
                if (UserController.isTodayTime(time))
                {
                    for(int i = 0;i< temp.Length; i++)
                    {
                        temp[i] = int.Parse(spl[i + 1]);
                    }
                    isExist = true;
                }
            }
            catch (System.Exception) { isExist = false; }
        }

        if (!isExist)
        {
            for (int i = 0; i < temp.Length; i++)
            {
                temp[i] = 0;
            }
        }

        // Targets and rewards are fixed here. The index order must match the order in which
        // onGameData feeds each mission.
        dailyMissions[0] = new DailyMission(0, "进行5场游戏", temp[0], 5, RewardType.Gift, 100);
        dailyMissions[1] = new DailyMission(1, "奔跑10000米", temp[1], 10000, RewardType.Gold, 5000);
        dailyMissions[2] = new DailyMission(2, "捡到10个加速道具", temp[2], 10, RewardType.Gem, 2);
        dailyMissions[3] = new DailyMission(3, "捡到10个隐身道具", temp[3], 10, RewardType.Gem, 2);
        dailyMissions[4] = new DailyMission(4, "捡到10个磁铁道具", temp[4], 10, RewardType.Gem, 2);
    }
    
    [ContextMenu("Save data")]
    public void saveData()
    {
        // The timestamp goes first so that loadData can tell on the next load whether the saved
        // progress belongs to today.
        string s = UserController.getCurrentTime()+"";
        for (int i = 0; i < dailyMissions.Length; i++)
        {
            s += ";" + dailyMissions[i].Progress;
        }
        PlayerPrefs.SetString("DailyMission", s);
    }

    [ContextMenu("Clear data")]
    public void clearData()
    {
        if (PlayerPrefs.HasKey("DailyMission"))
            PlayerPrefs.DeleteKey("DailyMission");
    }

    public int getDailyMissionCount()
    {
        return dailyMissions.Length;
    }

    public DailyMission getDailyMission(int index)
    {
        // Clamps instead of throwing: -3 returns mission 0 and 7 returns mission 4.
        index = index < 0 ? 0 : index >= dailyMissions.Length ? dailyMissions.Length - 1 : index;
        return dailyMissions[index];
    }

    //---------------------------------------------------
    //---------------------------------------------------
    //Private methods

    private void onGameData(int score, int boost, int invisibility, int magnet)
    {
        // Mission 0 counts runs, so each report adds 1. The first argument, which
        // GameInfoController.finishGame fills with the run distance, feeds mission 1.
        addAndCheckMission(dailyMissions[0],1);
        addAndCheckMission(dailyMissions[1], score);
        addAndCheckMission(dailyMissions[2], boost);
        addAndCheckMission(dailyMissions[3], invisibility);
        addAndCheckMission(dailyMissions[4], magnet);
        if (OnDailyMissioListUpdated != null) OnDailyMissioListUpdated();
        // Progress is saved after every report, so it survives a restart on the same day.
        saveData();
    }

    private void addAndCheckMission(DailyMission dailyMission, int add)
    {
        // Mail is sent only when a mission turns complete. A mission that is already complete is
        // skipped, so the 5-run mission sends one mail at run 5 and later runs add nothing.
        if (!dailyMission.IsCompelete)
        {
            dailyMission.addProgress(add);
            if (dailyMission.IsCompelete)
            {
                MailController.getInstance().addMail(
                    "每日任务"+dailyMission.Id,
                    dailyMission.Describe,
                    dailyMission.RewardType,
                    dailyMission.RewardCount);
            }
        }
    }


}
