/*
 * Keeps the player's mail list in memory and stores it in PlayerPrefs under "Mail" as Mail lines
 * joined by ';'. Awake creates the list and loads it. Each add or remove saves the whole list,
 * then raises OnMailListUpdated so views can refresh. currentMailIndex is a public cursor that
 * getCurrentMail reads through getMail, which returns null when the cursor is out of range.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MailController : MonoBehaviour
{
    public static Action OnMailListUpdated;

    private static MailController instance = null;

    private List<Mail> mails;

    public int currentMailIndex;

    void Awake()
    {
        instance = this;
        mails = new List<Mail>();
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

    public static MailController getInstance()
    {
        return instance;
    }

    public void loadData()
    {
        if (PlayerPrefs.HasKey("Mail"))
        {
            string data = PlayerPrefs.GetString("Mail");
            try
            {
                string[] param = data.Split(new char[] { ';' });
                for (int i=0;i<param.Length;i++)
                {
                    // Empty segments are skipped, so a stored empty string loads no mails.
                    if (!param[i].Equals(string.Empty))
                    {
                        // A malformed entry throws. The catch keeps the mails added before it and
                        // drops that entry and every one after it.
                        mails.Add(new Mail(param[i]));
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }

    [ContextMenu("Save data")]
    public void saveData()
    {
        // No trailing separator is written, e.g. two mails give "A;B". An empty list stores an
        // empty string.
        string data = string.Empty;
        for (int i = 0; i < mails.Count; i++)
        {
            data += mails[i];
            if (i < mails.Count - 1)
            {
                data += ";";
            }
        }
        PlayerPrefs.SetString("Mail", data);
    }

    [ContextMenu("Clear data")]
    public void clearData()
    {
        // Only the stored key is deleted; the list in memory is unchanged.
        if (PlayerPrefs.HasKey("Mail"))
        {
            PlayerPrefs.DeleteKey("Mail");
        }
    }

    /// <summary>
    /// 获取邮件数量
    /// </summary>
    /// <returns></returns>
    public int getMailsCount()
    {
        return mails.Count;
    }

    public Mail getMail(int index)
    {
        // An invalid index returns null rather than throwing, so callers must check the result.
        if (0 <= index && index < mails.Count)
        {
            return mails[index];
        }
        return null;
    }

    public Mail getCurrentMail()
    {
        return getMail(currentMailIndex);
    }

    public void addMail(string title, string message, RewardType rewardType, int rewardCount)
    {
        mails.Add(new Mail(title,message,rewardType,rewardCount));
        saveData();
        if (OnMailListUpdated != null)
        {
            OnMailListUpdated();
        }
    }

    public void removeMail(int index)
    {
        // Unlike getMail, an invalid index throws here, before the save and the event.
        mails.RemoveAt(index);
        saveData();
        if (OnMailListUpdated != null)
        {
            OnMailListUpdated();
        }
    }

    public void removeMail(Mail mail)
    {
        // Mail does not override Equals, so this matches by reference. A mail that is not in the
        // list leaves it unchanged, but the list is still saved and the event still raised.
        mails.Remove(mail);
        saveData();
        if (OnMailListUpdated != null)
        {
            OnMailListUpdated();
        }
    }
}
