/*
 * Holds one mail with an optional reward and a receive time. It converts to and from a single line
 * of five '#'-separated fields: title, message, reward type, count and time. MailController joins
 * these lines with ';' to store the whole mailbox.
 */
using System;

public class Mail
{
    private string title;
    private string message;
    private RewardType rewardType;
    private int rewardCount;
    private double receiveDate;

    /// <summary>
    /// 自动把new的时间设置为邮箱接收时间
    /// </summary>
    /// <param name="title">标题</param>
    /// <param name="message">内容</param>
    /// <param name="rewardType">附加物品类型</param>
    /// <param name="rewardCount">附加物品数量</param>
    public Mail(string title, string message, RewardType rewardType, int rewardCount)
    {
        this.title = title;
        this.message = message;
        this.rewardType = rewardType;
        this.rewardCount = rewardCount;
        receiveDate = UserController.getCurrentTime();
    }

    public Mail(string data)
    {
        // A '#' inside the title or message shifts every later field. Fewer than five fields
        // throws, which MailController.loadData catches.
        string[] param = data.Split(new char[] { '#' });
        title = param[0];
        message = param[1];
        // The reward type is matched by the enum name that ToString writes; any other text becomes
        // None.
        rewardType = PaserRewardType(param[2]);
        rewardCount = int.Parse(param[3]);
        receiveDate = double.Parse(param[4]);
    }

    public string Title
    {
        get{return title;}
    }

    public string Message
    {
        get { return message; }
    }

    public RewardType RewardType
    {
        get { return rewardType; }
    }

    public int RewardCount
    {
        get { return rewardCount; }
    }

    public double ReceiveDate
    {
        get { return receiveDate; }
    }

    public string ReceiveDateString
    {
        get
        {
            // receiveDate is read as seconds since the start of 1970, converted to local time and
            // shown as year-month-day.
            DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            DateTime dt = start.AddSeconds(receiveDate).ToLocalTime();
            
            return string.Format("{0:D2}-{1:D2}-{2:D2}", dt.Year, dt.Month, dt.Day);
        }
    }

    public override string ToString()
    {
        // The enum is written as its name, which is the text PaserRewardType matches.
        return title + "#" + message + "#" + rewardType + "#" + rewardCount + "#" + receiveDate;
    }

    RewardType PaserRewardType(string data)
    {
        if (data.Equals("Gem"))
        {
            return global::RewardType.Gem;
        }
        if (data.Equals("Gold"))
        {
            return global::RewardType.Gold;
        }
        if (data.Equals("Life"))
        {
            return global::RewardType.Life;
        }
        if (data.Equals("Gift"))
        {
            return global::RewardType.Gift;
        }
        return global::RewardType.None;
    }
}
