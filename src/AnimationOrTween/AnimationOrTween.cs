/*
 * Enums for tween or animation playback; Direction uses Reverse -1 and Forward 1, and
 * DisableCondition uses the same signs for its disable-after cases.
 */
namespace AnimationOrTween
{
    [DoNotObfuscateNGUI]
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    [DoNotObfuscateNGUI]
    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay = 1,
        IgnoreDisabledState = 2,
    }

    [DoNotObfuscateNGUI]
    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }
}
