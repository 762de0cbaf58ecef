using System.Collections.Generic;
namespace CallaBex{public class BattleOverChecker
{
    private static int levelId2;
    public static int levelId
    {
        get{return levelId2;}
        set{levelId2=value;}
    }

    public static bool lastBattleIsOver=true;

    public static int nextWaveIndex;

    public static int formation;

    public static int reviveTime;
}
}
