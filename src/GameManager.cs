/*
 * Root of the client's player state, held on one GameObject that survives scene loads:
 * CreateInstance builds it once, and Init swaps in fresh managers, which is also how logout clears
 * the player. Login results come back through OnLogin and are forwarded to the caller's receiver.
 * The team is kept as card uids resolved to HeroInfo through the hero manager, the formation array
 * is edited in place so holders of it see changes, granted items are routed to the owning manager,
 * and level and wave queries go to the data tables. Update ticks energy every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using GameNetwork;

// 游戏状态的根: 各Manager, 队伍和阵型, 运营提示; 切换场景不删除
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set only by CreateInstance; null before it, so instance users need CreateInstance to have
    /// run.
    /// </summary>
    static GameManager _instance;

    // 登录时所在的场景 (LoadMainScene回到这里)
    string _mainSceneName;

    PlayerManager _playerManager;
    HeroManager _heroManager;
    DataManager.FriendManager _friendManager;
    RuneManager _runeManager;
    FightFriendManager _fightFriendManager;
    CardRegistManager _cardRegistManager;
    CardFragmentManager _cardFragmentManager;
    LevelManager _levelManager;
    EventManager _eventManager;

    // 队伍: [0]队长, [1..3]队员, null为空; _teamCardUids为对应的卡牌uid
    HeroInfo[] _teamInfo = new HeroInfo[4];
    /// <summary>
    /// Kept in step with _teamInfo: SetTeamInfo derives uids from heroes, while SetTeamData and
    /// RemoveCards derive heroes from uids.
    /// </summary>
    int[] _teamCardUids = new int[4];
    // 阵型: 每个位置对应的队伍下标(4为助战好友), -1为空
    int[] _campData = new int[PlayerInfo.teamSize];
    /// <summary>
    /// Null until SetInitCardIds is called; Init resets it to null.
    /// </summary>
    int[] _initCardIds;

    bool _isLogined;
    /// <summary>
    /// Receiver of the login in flight; cleared once OnLogin forwards to it, so a later response
    /// finds nothing to forward.
    /// </summary>
    EventReceiver _loginReceiver;

    // 运营提示
    public bool drawStone;
    public bool drawBonus;
    public bool haveMail;
    public bool randomBonus;
    public bool haveNewMail;

    public static GameManager instance
    {
        get { return _instance; }
    }

    public static void CreateInstance()
    {
        // A second call returns at once and keeps the first instance.
        if (_instance != null)
        {
            return;
        }
        GameObject go = new GameObject("_GameManager");
        // Keeps the managers alive across Application.LoadLevel.
        DontDestroyOnLoad(go);
        _instance = go.AddComponent<GameManager>();
        // Init runs right after AddComponent and before the first Update, which needs
        // _playerManager.
        _instance.Init();
    }

    // 退出登录(或断线): 通知游戏服务器退出, 清除玩家状态, 回到登录场景
    public static void LoadMainScene()
    {
        Server.instance.Send(new CMExitGame(), null, false);
        // State is cleared before the scene load; _mainSceneName survives because Init leaves it
        // alone.
        _instance.Init();
        // _instance is used without a null check, so CreateInstance must have run.
        Application.LoadLevel(_instance._mainSceneName);
    }

    public PlayerManager playerManager
    {
        get { return _playerManager; }
    }

    public HeroManager heroManager
    {
        get { return _heroManager; }
    }

    public DataManager.FriendManager friendManager
    {
        get { return _friendManager; }
    }

    public RuneManager runeManager
    {
        get { return _runeManager; }
    }

    public FightFriendManager fightFriendManager
    {
        get { return _fightFriendManager; }
    }

    public CardRegistManager cardRegistManager
    {
        get { return _cardRegistManager; }
    }

    public CardFragmentManager cardFragmentManager
    {
        get { return _cardFragmentManager; }
    }

    public LevelManager levelManager
    {
        get { return _levelManager; }
    }

    public EventManager eventManager
    {
        get { return _eventManager; }
    }

    public bool isLogined
    {
        get { return _isLogined; }
    }

    // 清空玩家的全部状态
    public void Init()
    {
        _playerManager = new PlayerManager();
        _heroManager = new HeroManager();
        _friendManager = new DataManager.FriendManager();
        _runeManager = new RuneManager();
        _fightFriendManager = new FightFriendManager();
        _cardRegistManager = new CardRegistManager();
        _cardFragmentManager = new CardFragmentManager();
        _levelManager = new LevelManager();
        _eventManager = new EventManager();

        // The team arrays are reallocated, so arrays returned earlier by GetTeamInfo stop tracking
        // the team.
        _teamInfo = new HeroInfo[4];
        _teamCardUids = new int[4];
        for (int i = 0; i < _campData.Length; ++i)
        {
            // Reset in place to the identity mapping: position i holds team index i.
            _campData[i] = i;
        }
        _initCardIds = null;

        drawStone = false;
        drawBonus = false;
        haveMail = false;
        randomBonus = false;
        haveNewMail = false;
    }

    void Update()
    {
        // Runs every frame; _playerManager is non-null because CreateInstance calls Init first.
        _playerManager.UpdateEnergy();
    }

    #region Login
    public void Login(EventReceiver eventReceiver)
    {
        // Stays false until a successful response arrives, so it reads false while a login is in
        // flight.
        _isLogined = false;
        _loginReceiver = eventReceiver;
        _mainSceneName = Application.loadedLevelName;
        // The server answers this object's OnLogin, which then forwards to the caller's receiver.
        Server.instance.Login(new EventReceiver(gameObject, "OnLogin"));
    }

    public void Login(string id, string password, EventReceiver eventReceiver)
    {
        _isLogined = false;
        _loginReceiver = eventReceiver;
        _mainSceneName = Application.loadedLevelName;
        Server.instance.Login(id, password, new EventReceiver(gameObject, "OnLogin"));
    }

    void OnLogin(EventReceiver param)
    {
        GameNetwork.Login.SMLoginResponse m = param.message as GameNetwork.Login.SMLoginResponse;
        // True only when the request succeeded, the reply is a login response and loginOk is 0;
        // any other result leaves it false.
        _isLogined = param.code == EventReceiver.CODE.Ok && m != null && m.loginOk == 0;

        if (_loginReceiver != null)
        {
            // Cleared before Send, so a handler that starts a new login through SendMessage keeps
            // its new receiver.
            EventReceiver er = _loginReceiver;
            _loginReceiver = null;
            // The caller gets the raw code and message, not isLogined, so it sees code Ok even
            // when loginOk is non-zero.
            er.code = param.code;
            er.message = param.message;
            er.Send();
        }
    }

    public void EnterGame(int serverId, EventReceiver eventReceiver)
    {
        // The caller's receiver goes to the server unchanged; OnLogin is not involved.
        Server.instance.EnterGameServer(serverId, eventReceiver);
    }
    #endregion Login

    #region Player
    public PersistentData.PlayerData GetPlayerData()
    {
        return _playerManager.playerData;
    }

    public HeroInfo[] GetHeroesInfo()
    {
        return _heroManager.GetHeroes();
    }

    public Data.RuneData[] GetRuneDataInfo()
    {
        return _runeManager.GetRunes();
    }

    public HeroInfo[] GetTeamInfo()
    {
        // Returns the live array, so later SetTeamInfo, SetTeamData or RemoveCards changes show
        // through until Init replaces it.
        return _teamInfo;
    }

    public void SetTeamInfo(HeroInfo[] team)
    {
        for (int i = 0; i < _teamInfo.Length; ++i)
        {
            // Slots past the end of team become null with uid 0, and entries beyond four are
            // ignored; example: a team of two leaves slots 2 and 3 empty.
            _teamInfo[i] = i < team.Length ? team[i] : null;
            _teamCardUids[i] = _teamInfo[i] == null ? 0 : _teamInfo[i].heroId;
        }
    }

    // {队长uid, 队员1uid, 队员2uid, 队员3uid}, 0为空
    public void SetTeamData(int[] cardUids)
    {
        for (int i = 0; i < _teamCardUids.Length; ++i)
        {
            // cardUids needs at least four entries; any extra ones are ignored.
            _teamCardUids[i] = cardUids[i];
        }
        UpdateTeamInfo();
    }

    public int[] GetCampData()
    {
        return _campData;
    }

    // 复制到原数组中, 拿着它的GlobalInfo.cardIndices也随之改变
    public void SetCampData(int[] camp)
    {
        // camp needs at least as many entries as there are formation positions.
        for (int i = 0; i < _campData.Length; ++i)
        {
            _campData[i] = camp[i];
        }
    }

    public void AddItems(ItemInfo[] items)
    {
        // A null list does nothing, and AddItem skips each null entry.
        if (items == null)
        {
            return;
        }
        foreach (ItemInfo item in items)
        {
            AddItem(item);
        }
    }

    public void AddItem(ItemInfo item)
    {
        if (item == null)
        {
            return;
        }
        PersistentData.PlayerData playerData = _playerManager.playerData;
        // Fetched for every type but read only by the plain count cases; the card, fragment and
        // rune cases read their own payload.
        IntValueItem value = item.GetItem<IntValueItem>();
        switch ((ItemType)item.itemType)
        {
            case ItemType.Money:
                _playerManager.money += value.itemValue;
                break;
            case ItemType.Gold:
                _playerManager.gold += value.itemValue;
                break;
            case ItemType.Energy:
                // Energy goes through UpdateEnergy with the new total rather than being added to
                // the field.
                _playerManager.UpdateEnergy(playerData.currentEnergy + value.itemValue);
                break;
            case ItemType.Card:
                _heroManager.AddHeroes(new PersistentData.HeroData[] { new PersistentData.HeroData(item.GetItem<CardInfo>()) });
                break;
            case ItemType.SoulStone:
                playerData.soulsCount += value.itemValue;
                // These counts are written straight into playerData, so OnChanged is called by
                // hand after each one.
                _playerManager.OnChanged();
                break;
            case ItemType.RuneFragment:
                playerData.runeFragmentCount += item.GetItem<RuneFragmentInfo>().count;
                _playerManager.OnChanged();
                break;
            case ItemType.CardFragment:
                FragmentInfo fragment = item.GetItem<FragmentInfo>();
                // Wrapped as a one-element CardFragment array to fit the list-based
                // AddCardFragments.
                _cardFragmentManager.AddCardFragments(new GameNetwork.Data.CardFragment[] { new GameNetwork.Data.CardFragment() { cardFragmentId = fragment.fragmentId, cardFragmentCount = fragment.count } });
                break;
            case ItemType.Rune:
                Data.RuneData rune = _runeManager.InitRuneData(item.GetItem<GameNetwork.Data.RuneInfo>());
                // InitRuneData can return null, and such a rune is not added.
                if (rune != null)
                {
                    _runeManager.AddRune(rune);
                }
                break;
            case ItemType.SpiritStone:
                playerData.spiritStoneCount += value.itemValue;
                _playerManager.OnChanged();
                break;
            case ItemType.StrStone:
                playerData.strStoneCount += value.itemValue;
                _playerManager.OnChanged();
                break;
            default:
                // An unknown type only logs a warning and adds nothing.
                Log_QL.Warn("Unknown item type. " + item.itemType);
                break;
        }
    }

    // 卖掉的卡牌也从队伍中去掉
    public void RemoveCards(int[] cardUids)
    {
        _heroManager.RemoveHeroes(cardUids);
        for (int i = 0; i < _teamCardUids.Length; ++i)
        {
            // Every team slot holding a removed uid is set to 0 before the HeroInfo array is
            // rebuilt.
            if (System.Array.IndexOf(cardUids, _teamCardUids[i]) >= 0)
            {
                _teamCardUids[i] = 0;
            }
        }
        // Rebuilt so _teamInfo drops the removed heroes.
        UpdateTeamInfo();
    }

    // 进入游戏后卡牌列表到齐: 队伍重新对应到卡牌
    public void OnCardListChange()
    {
        UpdateTeamInfo();
        GlobalInfo.Initialize();
    }

    // 新玩家可选的初始卡牌
    public void SetInitCardIds(int[] cardIds)
    {
        _initCardIds = cardIds;
    }

    public int[] GetInitCardIds()
    {
        return _initCardIds;
    }

    void UpdateTeamInfo()
    {
        for (int i = 0; i < _teamCardUids.Length; ++i)
        {
            // Uid 0 marks an empty slot; any other uid is looked up again through the hero manager
            // on each rebuild.
            _teamInfo[i] = _teamCardUids[i] == 0 ? null : _heroManager.GetHeroInfo(_teamCardUids[i]);
        }
    }
    #endregion Player

    #region Level
    // mode: 1普通, 2精英; 只返回已经打到的章节
    public Data.SectionData[] GetSectionInfoes(int mode)
    {
        List<Data.SectionData> sections = new List<Data.SectionData>();
        foreach (Data.SectionData section in DAO.SectionTable.GetSectionDatas(mode))
        {
            // Only mode 2 uses the elite list; any other mode value uses the normal list.
            Data.LevelData[] levels = mode == 2 ? GetDifficultLevelInfoes(section.sectionId) : GetLevelInfoes(section.sectionId);
            // A section with no levels returned for the player's progress is left out.
            if (levels.Length > 0)
            {
                sections.Add(section);
            }
        }
        return sections.ToArray();
    }

    public Data.SectionData[] GetNewcomerSectionInfoes()
    {
        return DAO.SectionTable.GetNewcomerSectionDatas();
    }

    public Data.LevelData[] GetLevelInfoes(int sectionId)
    {
        return DAO.LevelTable.GetLevelDatas(sectionId, _playerManager.playerData.normalStageId);
    }

    public Data.LevelData[] GetDifficultLevelInfoes(int sectionId)
    {
        PersistentData.PlayerData playerData = _playerManager.playerData;
        return DAO.LevelTable.GetDifficultLevelDatas(sectionId, playerData.difficultStageId, playerData.normalStageId);
    }

    // 章节中还有没通关的关卡
    public bool IsNewSection(Data.SectionData section)
    {
        Data.LevelData[] levels = DAO.LevelTable.GetLevelDatas(section.sectionId);
        if (levels.Length == 0)
        {
            return false;
        }
        PersistentData.PlayerData playerData = _playerManager.playerData;
        // Whether the section is elite is judged by its first level alone; difficult 2 picks the
        // elite progress id.
        int stageId = levels[0].difficult == 2 ? playerData.difficultStageId : playerData.normalStageId;
        // Example: a first level of 1010 with stage id 1009 counts as new, while a stage id of
        // 1010 or more does not.
        return levels[0].levelId > stageId;
    }

    // waveIndex从1开始
    public WaveInfo GetWaveInfo(int levelId, int waveIndex)
    {
        Data.LevelData levelData = DAO.LevelTable.GetLevelData(levelId);
        // Any index other than 1 or 2 picks wave3Id, so 0 or 4 act like 3.
        int waveId = waveIndex == 1 ? levelData.wave1Id : waveIndex == 2 ? levelData.wave2Id : levelData.wave3Id;
        // A missing wave row gives null here after WaveTable logs a warning.
        return DAO.WaveTable.GetWaveInfo(waveId);
    }
    #endregion Level

    #region Operate hint
    public void NotifyOperateHintListener()
    {
        // Only writes the five flags to the debug log; no listener is called.
        Log_QL.Debug("Operate hint. drawStone " + drawStone + ", drawBonus " + drawBonus + ", haveMail " + haveMail + ", randomBonus " + randomBonus + ", haveNewMail " + haveNewMail);
    }
    #endregion Operate hint
}
