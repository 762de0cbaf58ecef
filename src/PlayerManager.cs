/*
 * Owns the current PlayerData and notifies subscribed MessageReceivers of changes. The money and
 * gold setters notify their own lists; replacing the record notifies all three. Energy also grows
 * locally: the server's seconds-left sets the next tick, and the per-frame UpdateEnergy adds a
 * point per GameConfig.PLAYER_ENERGY_INC_DELAY up to maxEnergy. Level experience comes from the
 * level table and draw counts from friend points.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerManager
{
    // 友情点抽一次卡需要的友情点
    const int FRIEND_POINT_PER_DRAW = 200;

    PersistentData.PlayerData _playerData = new PersistentData.PlayerData();

    // 下次体力+1的时间 (Time.realtimeSinceStartup)
    float _energyIncTime;

    public List<MessageReceiver> updateReceivers = new List<MessageReceiver>();
    public List<MessageReceiver> moneyChangeReceivers = new List<MessageReceiver>();
    public List<MessageReceiver> goldChangeReceivers = new List<MessageReceiver>();

    public PersistentData.PlayerData playerData
    {
        get { return _playerData; }
    }

    public int money
    {
        get { return _playerData.money; }
        set
        {
            _playerData.money = value;
            Notify(moneyChangeReceivers);
        }
    }

    public int gold
    {
        get { return _playerData.gold; }
        set
        {
            _playerData.gold = value;
            Notify(goldChangeReceivers);
        }
    }

    // 进入游戏/创建角色: 新的玩家记录
    public void ResetPlayerData(PersistentData.PlayerData data)
    {
        _playerData = data;
        // A new record may change money and gold, so their listeners are told as well as
        // updateReceivers.
        Notify(moneyChangeReceivers);
        Notify(goldChangeReceivers);
        OnChanged();
    }

    // SMPlayerInfo: 不带玩家id,名字,主卡和战斗力, replaceAll为false时保留原来的
    public void UpdatePlayerData(PersistentData.PlayerData data, bool replaceAll)
    {
        if (!replaceAll)
        {
            data.playerId = _playerData.playerId;
            data.playerName = _playerData.playerName;
            data.firstCardId = _playerData.firstCardId;
            data.zhandouli = _playerData.zhandouli;
        }
        _playerData = data;
        Notify(moneyChangeReceivers);
        Notify(goldChangeReceivers);
        OnChanged();
    }

    public void UpdateEnergy(int currentEnergy)
    {
        _playerData.currentEnergy = currentEnergy;
        OnChanged();
    }

    public void UpdateEnergy(int maxEnergy, int currentEnergy, int leftSeconds)
    {
        _playerData.maxEnergy = maxEnergy;
        _playerData.currentEnergy = currentEnergy;
        _energyIncTime = Time.realtimeSinceStartup + leftSeconds;
        OnChanged();
    }

    // 每帧调用: 每GameConfig.PLAYER_ENERGY_INC_DELAY秒体力+1, 直到最大值
    public void UpdateEnergy()
    {
        float now = Time.realtimeSinceStartup;
        if (_playerData.currentEnergy >= _playerData.maxEnergy)
        {
            // While energy is full the tick is pushed a full delay ahead each frame, so the first
            // point after spending comes one whole delay later.
            _energyIncTime = now + GameConfig.PLAYER_ENERGY_INC_DELAY;
            return;
        }
        if (now < _energyIncTime)
        {
            return;
        }
        // Catches up after a gap: with a 300 s delay and now 700 s past the tick time, three
        // points are added and the tick ends 200 s ahead.
        while (now >= _energyIncTime && _playerData.currentEnergy < _playerData.maxEnergy)
        {
            _playerData.currentEnergy++;
            _energyIncTime += GameConfig.PLAYER_ENERGY_INC_DELAY;
        }
        OnChanged();
    }

    public void OnChanged()
    {
        Notify(updateReceivers);
    }

    public int GetFriendPointCanDrawCardTime()
    {
        // Integer division drops the remainder: 450 friend points give 2 draws.
        return _playerData.friendPoint / FRIEND_POINT_PER_DRAW;
    }

    // 当前等级已获得的经验
    public int GetCurLevelExp()
    {
        if (_playerData.level <= 1)
        {
            return _playerData.exp;
        }
        Data.PlayerLevelData data = DAO.PlayerLevelTable.GetCardData(_playerData.level);
        if (data == null)
        {
            return 0;
        }
        // Subtracts the level's exp entry from the total, e.g. 1500 total against 1200 gives 300.
        return _playerData.exp - data.exp;
    }

    // 升到下一级还需要的经验
    public int GetLevelupNeedExp()
    {
        return DAO.PlayerLevelTable.GetCurLevelExp(_playerData.level) - GetCurLevelExp();
    }

    // formationData的第n位表示阵型n已开启
    public int[] GetFormations()
    {
        List<int> formations = new List<int>();
        for (int i = 0; i < 64; ++i)
        {
            // 1L keeps the shift 64-bit; an int 1 << i would wrap once i passes 31.
            if ((_playerData.formationData & (1L << i)) != 0)
            {
                formations.Add(i);
            }
        }
        return formations.ToArray();
    }

    void Notify(List<MessageReceiver> receivers)
    {
        // Iterating a copy lets a receiver add or remove receivers while being notified.
        foreach (MessageReceiver r in receivers.ToArray())
        {
            r.Send();
        }
    }
}
