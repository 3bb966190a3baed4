namespace AnimationOrTween
{
    /// <summary>
    /// Direction to animate the tween in.
    /// </summary>

    public enum Direction
    {
        /// <summary>
        /// The signs act as a direction factor. Toggle at 0 means reverse whatever currently plays.
        /// </summary>
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    /// <summary>
    /// Condition that must be met in order for the tween to play.
    /// </summary>

    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay = 1,
    }

    /// <summary>
    /// Condition that must be met in order for the game object to be disabled at the end.
    /// </summary>

    public enum DisableCondition
    {
        /// <summary>
        /// These signs match Direction, so the end direction can be compared directly. Zero never
        /// disables.
        /// </summary>
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }

    /// <summary>
    /// What to listen for in order to trigger the tween.
    /// </summary>

    public enum Trigger
    {
        /// <summary>
        /// OnClick is 0, the default trigger for an unset field.
        /// </summary>
        OnClick,
        OnHover,
        OnPress,
        OnHoverTrue,
        OnHoverFalse,
        OnPressTrue,
        OnPressFalse,
        OnActivate,
        OnActivateTrue,
        OnActivateFalse,
        OnDoubleClick,
        OnSelect,
        OnSelectTrue,
        OnSelectFalse,
    }
}
