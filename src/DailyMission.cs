/*
 * One daily task with an id, description, progress counter, target and reward. Progress changes
 * only through addProgress and is capped at the target, and the task counts as complete once
 * progress reaches the target.
 */
using UnityEngine;

public class DailyMission {

    private int id;
    private string describe;
    private int progress;
    private int total;
    private RewardType rewardType;
    private int rewardCount;

    public DailyMission(int id, string describe, int progress, int total, RewardType rewardType, int rewardCount)
    {
        this.id = id;
        this.describe = describe;
        this.progress = progress;
        this.total = total;
        this.rewardType = rewardType;
        this.rewardCount = rewardCount;
    }

    public int Id
    {
        get
        {
            return id;
        }
    }

    public string Describe
    {
        get
        {
            return describe;
        }
    }

    public int Progress
    {
        get
        {
            return progress;
        }
    }

    public int Total
    {
        get
        {
            return total;
        }
    }

    /// <summary>
    /// Compares with &gt;= so the capped value counts as done; with total 0 and progress 0, a new
    /// mission is already complete.
    /// </summary>
    public bool IsCompelete
    {
        get
        {
            return progress >= total;
        }
    }

    public RewardType RewardType
    {
        get
        {
            return rewardType;
        }
    }

    public int RewardCount
    {
        get
        {
            return rewardCount;
        }
    }

    /// <summary>
    /// Adds pro, then caps at total: 9000 of 10000 plus 2500 stores 10000. There is no lower bound,
    /// so a negative pro lowers progress.
    /// </summary>
    public void addProgress(int pro)
    {
        progress += pro;
        checkProgress();
    }

    private void checkProgress()
    {
        if(progress > total)
        {
            progress = total;
        }
    }
}
