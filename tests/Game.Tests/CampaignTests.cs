using System.Linq;
using System.Reflection;
using GameNetwork;
using UnityEngine;
using Xunit;
using static GameHost;
using static Host;

// The main page's player info bar, the campaign's sections and levels, and buying energy.
public class CampaignTests
{
    // A fight on the level, started as BattleManager starts it (no helper friend): it takes the level's energy.
    static void StartFight(GameHost host, int levelId)
    {
        SelectLevel(levelId);
        Assert.Equal(0, host.StartFight().errCode);
    }

    // Clears level 1: its waves, then the end, as BattleManager sends them.
    static void ClearLevel1(GameHost host)
    {
        StartFight(host, 1);
        // Two CMContinueFight, for waves 2 and 3, then CMFightEnd. Each reply must carry errCode 0
        // or the helper fails.
        for (int wave = 2; wave <= 3; wave++)
        {
            Assert.Equal(0, Assert.IsType<SMContinueFight>(host.Send(new CMContinueFight() { embattle = Embattle() }).message).errCode);
        }
        Assert.Equal(0, Assert.IsType<SMFightEnd>(host.Send(new CMFightEnd()).message).errCode);
    }

    // LevelPage of section 1 under a new GameGUI, with its levelItem row template, shown by ToLevelPage.
    static LevelItem[] ShowLevelPage()
    {
        GameObject gui = ListGUI();
        GameObject go = PageObject("levelPage");
        LevelPage page = go.AddComponent<LevelPage>();
        go.SetActive(true);     // Awake: Resources.Load finds no row template
        // Off again, so the row template can be set before ToLevelPage shows the page.
        go.SetActive(false);
        // Inactive, as a prefab is, so the template's own components never wake. Only rows under
        // mountPt are counted below.
        GameObject templates = new GameObject("templates");
        templates.SetActive(false);
        LevelItem row = Widget<LevelItem>(templates, "levelItem");
        row.nameLabel = Widget<UILabel>(row.gameObject, "nameLabel");
        row.energyLabel = Widget<UILabel>(row.gameObject, "energyLabel");
        row.remainLabel = Widget<UILabel>(row.gameObject, "remainLabel");
        row.newClearSprite = Widget<UISprite>(Widget<Animation>(row.gameObject, "newLabel").gameObject, "newClearSprite");
        row.bossHeadImg = Widget<UITexture>(row.gameObject, "bossHeadImg");
        row.bossInfo = new GameObject("bossInfo");
        row.bossInfo.transform.parent = row.transform;
        SetItemTemplate(page, row.gameObject);
        // A static field, so it holds for whichever page instance ToLevelPage shows.
        SectionPage.selectedSectionId = 1;
        gui.SendMessage("ToLevelPage");
        LevelItem[] rows = new LevelItem[0];
        // The lambda reassigns rows on each try, so the last non-empty lookup is the one returned.
        // The wait is limited to 5 s.
        Assert.True(Engine.RunUntil(() => (rows = ScrollPage.mountPt.GetComponentsInChildren<LevelItem>()).Length > 0, 5), "no levels");
        return rows;
    }

    [Fact]
    public void LevelPageOffersFightFriendsAfterLoggingInAgain()
    {
        using (GameHost host = new GameHost())
        {
            // Two players past level 1; pia's LevelPage asks for fight friends.
            host.LoginAndEnter("helper", "secret");
            // The helper account must be past level 1 too, or it could not be offered as a fight
            // friend.
            ClearLevel1(host);
            host.Logout();
            host.LoginAndEnter("pia", "secret");
            ClearLevel1(host);
            ShowLevelPage();
            Assert.True(Engine.RunUntil(() => GameManager.instance.fightFriendManager.GetFriendCount() > 0, 10), "no fight friends");

            // The other account, well within LevelPage's 300 s between requests: it is offered its own helpers.
            host.Logout();
            host.LoginAndEnter("helper", "secret");
            LevelItem[] rows = ShowLevelPage();
            FightFriendManager friends = GameManager.instance.fightFriendManager;
            Assert.True(Engine.RunUntil(() => friends.GetFriendCount() > 0, 10), "no fight friends");
            string[] names = Enumerable.Range(0, friends.GetFriendCount()).Select(i => friends.GetAt(i).friendData.playerName).ToArray();
            Assert.Contains("pia", names);
            Assert.DoesNotContain("helper", names);
            // A level with no helper plot goes to FightFriendsPage, not to MyArmyPage with no friend.
            FightFriendsPage.friendId = 0;
            LevelPage.lastAccomplishedLevelId = 0;
            rows[0].SendMessage("OnClick");
            Assert.Equal(rows[0].levelData.levelId, LevelPage.lastAccomplishedLevelId);
            Assert.Equal(0, FightFriendsPage.friendId);
        }
    }

    [Fact]
    public void ArmyPageArrowShowsTheChosenFormationsInformation()
    {
        using (GameHost host = new GameHost())
        {
            // A level 5 player: two formations.
            host.LoginAndEnter("army", "secret");
            host.server.ChangeAccount(GameNetwork.Server.instance.accountId, a => a.level = 5);
            // Logging in again after ChangeAccount is what brings level 5 to the client. Without
            // it the player data keeps the old level.
            host.LoginAndEnter("army", "secret");
            GameObject go = PageObject("myArmyPage");
            MyArmyPage page = go.AddComponent<MyArmyPage>();
            page.formatsMt = Child(go, "formatsMt").transform;
            page.formatsAnim = page.formatsMt.gameObject.AddComponent<Animation>();
            UILabel info = Widget<UILabel>(go, "formatInfoLabel");
            go.SetActive(true);
            // The player's formations, as ShowPageInfo takes them (its formats template is a Resources prefab).
            int[] formations = GameManager.instance.playerManager.GetFormations();
            // Private fields set by name. If MyArmyPage renames either one, GetField gives null
            // and SetValue throws.
            typeof(MyArmyPage).GetField("formatIds", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, formations);
            typeof(MyArmyPage).GetField("noOfFormations", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, formations.Length);

            // The right arrow chooses the next formation (the one CMStartFight will send) and shows its information.
            page.SendMessage("OnRightClick");

            // The label must be filled and faded fully in (alpha 1) before its text is compared.
            Assert.True(Engine.RunUntil(() => info.text != "" && info.alpha >= 1f, 5), "no information shown");
            // The player's formation is read after the click, so this checks the formation the
            // arrow chose.
            Assert.Equal(DAO.FormationTable.GetOneFormation(GameManager.instance.GetPlayerData().formation).information, info.text);
        }
    }

    [Fact]
    public void MainPageInfoBarFollowsThePlayerData()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("mia", "secret");
            // The info bar as its prefab puts it under GameGUI: Awake registers it with playerManager's receivers.
            GameObject go = new GameObject("mainPlayerInfoUI");
            go.transform.parent = GameGUI.instance.transform;
            // Inactive while the widgets are wired, so Awake at SetActive(true) already sees them.
            go.SetActive(false);
            MainPlayerInfoUI bar = go.AddComponent<MainPlayerInfoUI>();
            bar.currHpLabel = Widget<UILabel>(go, "currHpLabel");
            bar.hpSlider = Widget<UISlider>(go, "hpSlider");
            bar.expSlider = Widget<UISlider>(go, "expSlider");
            bar.nameLabel = Widget<UILabel>(go, "nameLabel");
            bar.levelLabel = Widget<UILabel>(go, "levelLabel");
            bar.goldLabel = Widget<UILabel>(go, "goldLabel");
            bar.moneyLabel = Widget<UILabel>(go, "moneyLabel");
            go.SetActive(true);
            // One frame, so the bar fills its labels.
            Engine.Step();
            PersistentData.PlayerData player = GameManager.instance.GetPlayerData();
            Assert.Equal("mia", bar.nameLabel.text);
            Assert.Equal(StringResource.LABEL_LEVEL + player.level, bar.levelLabel.text);
            Assert.Equal(player.gold.ToString(StringResource.FMT_MONEY_FORMAT), bar.goldLabel.text);
            Assert.Equal(player.money.ToString(StringResource.FMT_MONEY_FORMAT), bar.moneyLabel.text);
            Assert.Equal(player.maxEnergy + " / " + player.maxEnergy, bar.currHpLabel.text);

            // Starting a fight takes energy: the reply's SMEnergyUpdate reaches the bar through playerManager.
            int energy = player.maxEnergy - DAO.LevelTable.GetLevelData(1).energy;
            StartFight(host, 1);
            Assert.Equal(energy + " / " + player.maxEnergy, bar.currHpLabel.text);
            // A point comes back after PLAYER_ENERGY_INC_DELAY seconds, counted from the stand-in's leftSeconds.
            Engine.Step(1f);
            Assert.Equal(energy + " / " + player.maxEnergy, bar.currHpLabel.text);
            Engine.Step(GameConfig.PLAYER_ENERGY_INC_DELAY);
            // energy + 1 is added as numbers before the string starts. With energy 4 this gives "5
            // / 10", not "41 / 10".
            Assert.Equal(energy + 1 + " / " + player.maxEnergy, bar.currHpLabel.text);
        }
    }

    [Fact]
    public void LevelListHoldsTheLevelsUpToOnePastTheClearedOne()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("lea", "secret");
            ClearLevel1(host);
            Assert.Equal(1, GameManager.instance.GetPlayerData().normalStageId);

            // SectionPage: the normal sections with an open level; no elite section (its first level follows level 3).
            Assert.Equal(new[] { 1 }, GameManager.instance.GetSectionInfoes(1).Select(s => s.sectionId));
            Assert.Empty(GameManager.instance.GetSectionInfoes(2));
            // LevelPage of section 1: the cleared level and the next one, newest first.
            Assert.Equal(new[] { 2, 1 }, GameManager.instance.GetLevelInfoes(1).Select(l => l.levelId));
        }
    }

    [Fact]
    public void BuyingEnergySpendsGoldAndFillsEnergy()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("nia", "secret");
            StartFight(host, 1);
            // LevelPage asks the price when the energy is short, then its dialog's continue button buys.
            SMBuyEnergyState state = Assert.IsType<SMBuyEnergyState>(host.Send(new CMBuyEnergyState()).message);
            Assert.Equal(0, state.errCode);
            Assert.True(state.remainTime > 0);
            LevelPage page = Widget<LevelPage>(GameGUI.instance.gameObject, "levelPage");
            PlayerManager playerManager = GameManager.instance.playerManager;
            // Gold is taken before the click, so the wait below can see the reply arrive.
            int gold = playerManager.gold;

            page.SendMessage("OnBuyEnergyDialogContinue");

            Assert.True(Engine.RunUntil(() => playerManager.gold != gold, 10));
            Assert.Equal(gold - state.gold, playerManager.gold);
            Assert.Equal(playerManager.playerData.maxEnergy, playerManager.playerData.currentEnergy);
            // Each purchase lowers the remaining count by one. An unchanged remainTime would mean
            // the buy was not counted.
            Assert.Equal(state.remainTime - 1, Assert.IsType<SMBuyEnergyState>(host.Send(new CMBuyEnergyState()).message).remainTime);
        }
    }

    [Fact]
    public void BuyingEnergyWithTooLittleGoldIsRefused()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("olga", "secret");
            StartFight(host, 1);
            // The price is read while gold still covers it. The loop below then spends down to
            // just under it.
            int price = Assert.IsType<SMBuyEnergyState>(host.Send(new CMBuyEnergyState()).message).gold;
            // Spend the gold: more card bag, then gold draws.
            PlayerManager playerManager = GameManager.instance.playerManager;
            Assert.Equal(0, Assert.IsType<SMBuyCardBag>(host.Send(new CMBuyCardBag() { count = 7 }).message).errCode);
            // Each draw must succeed (errCode 0), so a refused draw fails the test rather than
            // leaving the loop spinning.
            while (playerManager.gold >= price)
            {
                Assert.Equal(0, Assert.IsType<SMGoldCardDraw>(host.Send(new CMGoldCardDraw() { count = 1 }).message).errCode);
            }
            int gold = playerManager.gold;
            int energy = playerManager.playerData.currentEnergy;

            SMBuyEnergy answer = Assert.IsType<SMBuyEnergy>(host.Send(new CMBuyEnergy()).message);

            Assert.Equal(SMBuyEnergy.ERR_GOLD_NOT_ENOUGH, answer.errCode);
            // A refused purchase must leave both gold and energy as they were.
            Assert.Equal(gold, playerManager.gold);
            Assert.Equal(energy, playerManager.playerData.currentEnergy);
        }
    }
}
