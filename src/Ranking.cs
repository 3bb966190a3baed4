/*
 * Represents one leaderboard row, flagged when it belongs to the player. It converts to and from a
 * '#'-separated line and sorts from highest to lowest score. Score can only rise: both the setter
 * and setBestScore ignore values that are not higher.
 */
using System;
using UnityEngine;

public class Ranking : IComparable<Ranking>
{
    private bool isSelf;
    private int number;
    private int character;
    private string name;
    private int score;

    public Ranking(bool isSelf, int number, int character, string name, int score)
    {
        this.isSelf = isSelf;
        this.number = number;
        this.character = character;
        this.name = name;
        this.score = score;
    }

    public Ranking(string data)
    {
        string[] param = data.Split(new char[] { '#' });
        // bool.Parse accepts the "True" or "False" text that ToString writes.
        this.isSelf = bool.Parse(param[0]);
        number = int.Parse(param[1]);
        character = int.Parse(param[2]);
        name = param[3];
        score = int.Parse(param[4]);
    }

    public bool IsSelf
    {
        get { return isSelf; }
    }

    public int Number
    {
        get { return number; }
        set { number = value; }
    }

    public int Character
    {
        get { return character; }
        set { character = value; }
    }

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public int Score
    {
        get { return score; }
        set 
        {
            // Assigning a lower or equal score is silently ignored, so adding a negative amount
            // has no effect.
            if (value > score)
            {
                score = value;
            }
        }
    }

    public override string ToString()
    {
        return isSelf + "#" + number + "#" + character + "#" + name + "#" + score;
    }

    public void setBestScore(int character, int score)
    {
        // The character changes only together with a new best score.
        if (score > this.score)
        {
            this.character = character;
            this.score = score;
        }
    }

    public int CompareTo(Ranking other)
    {
        // Negated so that List.Sort puts the highest score first. Equal scores compare as 0, and
        // their relative order after sorting is not fixed.
        return -this.score.CompareTo(other.score);
    }
}
