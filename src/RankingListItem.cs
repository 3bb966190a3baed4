/*
 * Fills one leaderboard row view from the ranking at a list index: a background tinted by whether
 * the row is the player's, the character portrait, a rank badge, the number, the name and the best
 * score.
 */
using UnityEngine;

public class RankingListItem : MonoBehaviour
{
    public int id;
    public UISprite background;
    public UISprite user;
    public UISprite bgNo;
    public UILabel labelNo;
    public UILabel labelName;
    public UILabel labelBestScore;
    public Color bgColor_Self = new Color(0.8352941f, 0.8980392f, 0.23921569f);
    public Color bgColor_Friend = new Color(0.23921569f, 0.79607844f, 1f);

    public void updataItem(int id)
    {
        this.id = id;
        // getRankingByIndex clamps the id, so an out-of-range id shows the first or last row.
        Ranking rank = RankingListController.getInstance().getRankingByIndex(id);
        background.color = rank.IsSelf ? bgColor_Self : bgColor_Friend;
        user.spriteName = Strings.SpriteNames.CharSqu(rank.Character);
        bgNo.spriteName = getNoSpriteName(rank.Number);
        labelNo.text = rank.Number.ToString();
        labelName.text = rank.Name;

        labelBestScore.text = rank.Score.ToString();
    }

    /// <summary>
    /// Ranks 1 to 3 each get their own badge. Every other number, including estimated ranks past
    /// 20, uses the fourth badge.
    /// </summary>
    string getNoSpriteName(int no)
    {
        if(no == 1){
            return "ui_friend_list_no1";
        }
        else if (no == 2)
        {
            return "ui_friend_list_no2";
        }
        else if (no == 3)
        {
            return "ui_friend_list_no3";
        }
        else
        {
            return "ui_friend_list_no4";
        }
    }
}
