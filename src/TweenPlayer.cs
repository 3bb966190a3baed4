/*
 * Pairs a UITweener with a reverse flag, serializable for the Unity inspector.
 */
using UnityEngine;

[System.Serializable]
public class TweenPlayer {
    public UITweener tween;
    public bool reverse;
}
