/*
 * Holds static battle-progress values; BattleManager's Awake reads lastBattleIsOver and
 * nextWaveIndex to choose the wave to resume.
 */
namespace CallaBex
{
public class BattleOverChecker
{
    private static int _levelId;
    public static int levelId
    {
        get{return _levelId;}
        set{_levelId=value;}
    }

    public static bool lastBattleIsOver=true;

    public static int nextWaveIndex;

    public static int formation;

    public static int reviveTime;
}
}
