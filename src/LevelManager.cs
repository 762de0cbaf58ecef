/*
 * Tracks how many more times each level can be cleared. ResetData replaces the table with the
 * server's list, and null leaves it empty. Levels missing from the table fall back to the level
 * table's numberLimit, or to 0 when the level is unknown.
 */
using System.Collections.Generic;
using GameNetwork;

// 关卡剩余可通关次数
public class LevelManager
{
    Dictionary<int, int> _remainClearCounts = new Dictionary<int, int>();

    public void ResetData(SMLevelClearInfo.LevelClearData[] datas)
    {
        _remainClearCounts.Clear();
        if (datas == null)
        {
            return;
        }
        foreach (SMLevelClearInfo.LevelClearData data in datas)
        {
            _remainClearCounts[data.levelId] = data.remainClearCount;
        }
    }

    public void ClearLevel(int levelId)
    {
        int count = GetRemainClearCount(levelId);
        if (count > 0)
        {
            // A level not yet in the table is stored here as numberLimit - 1, e.g. 5 becomes 4; a
            // count of 0 stays unchanged.
            _remainClearCounts[levelId] = count - 1;
        }
    }

    // 服务器没有发来的关卡还没有打过: 次数为关卡的numberLimit
    public int GetRemainClearCount(int levelId)
    {
        if (_remainClearCounts.ContainsKey(levelId))
        {
            return _remainClearCounts[levelId];
        }
        Data.LevelData levelData = DAO.LevelTable.GetLevelData(levelId);
        if (levelData == null)
        {
            return 0;
        }
        return levelData.numberLimit;
    }
}
