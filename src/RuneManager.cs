/*
 * Keeps the player's runes as one list of RuneData, rebuilt by Init from the server's RuneInfo
 * array and searched by uid.
 */
using System.Collections.Generic;
using GameNetwork.Data;

// 玩家持有的符文
public class RuneManager
{
    List<Data.RuneData> _runes = new List<Data.RuneData>();

    public void Init(RuneInfo[] runes)
    {
        // Cleared before the null check, so Init(null) leaves no runes.
        _runes.Clear();
        if (runes == null)
        {
            return;
        }
        foreach (RuneInfo info in runes)
        {
            // Entries whose runeId has no template are dropped, so the count can be lower than the
            // array length.
            Data.RuneData rune = InitRuneData(info);
            if (rune != null)
            {
                AddRune(rune);
            }
        }
    }

    // 由服务器的RuneInfo生成RuneData(不加入背包); 符文表中没有时返回null
    public Data.RuneData InitRuneData(RuneInfo info)
    {
        Data.RuneTmp runeTmp = DAO.RuneTable.GetRuneTmp(info.runeId);
        if (runeTmp == null)
        {
            Log_QL.Warn("Rune not found. " + info.runeId);
            return null;
        }
        return new Data.RuneData()
        {
            uid = info.uid,
            runeId = info.runeId,
            runeExp = info.runeExp,
            isLock = info.isLock,
            bagPostion = info.bagPostion,
            runeTmp = runeTmp
        };
    }

    public void AddRune(Data.RuneData rune)
    {
        _runes.Add(rune);
    }

    public Data.RuneData GetRuneData(int runeUid)
    {
        // Linear search that gives null when no rune has the uid, and the first match if uids
        // repeat.
        return _runes.Find(r => r.uid == runeUid);
    }

    public int GetRuneCount()
    {
        return _runes.Count;
    }

    public void RemoveRunes(int[] runeUids)
    {
        // Removes every rune whose uid appears in the array, duplicates included.
        _runes.RemoveAll(r => System.Array.IndexOf(runeUids, r.uid) >= 0);
    }

    public Data.RuneData[] GetRunes()
    {
        // A new array on each call; changing it adds or removes no runes here.
        return _runes.ToArray();
    }
}
