using System.Linq;
using UnityEngine;
using GameNetwork;
using Xunit;
using static GameHost;
using static Host;

// The heroes' jobs: each request as its page builds it, sent as pages send it, against the stand-in after a log-in;
// then the state the reply leaves in GameManager, and the page's callback where the page is the one to apply it.
public class HeroTests
{
    // A new player in "game0": its team, the leader and three members (all of quality 1 at level 1).
    static HeroInfo[] Enter(GameHost host, string id)
    {
        host.LoginAndEnter(id, "secret");
        // Cloned so the entry positions stay fixed after later CMTeamMember replies. The clone is
        // shallow, so its HeroInfo entries are the objects GameManager updates.
        return (HeroInfo[])GameManager.instance.GetTeamInfo().Clone();
    }

    // Puts the player's account in a state long play would leave, and logs in and enters again so the client holds
    // it (without logging out: the log-out's second CMExitGame can answer after the next login has started).
    static void AfterLongPlay(GameHost host, string id, System.Action<GameServer.Account> change)
    {
        // The change reaches the server's account only. The client sees it after the next
        // LoginAndEnter.
        host.server.ChangeAccount(GameNetwork.Server.instance.accountId, change);
        host.LoginAndEnter(id, "secret");
    }

    // A page under GameGUI as its prefab would put it: PageObject, the children its Awake looks up by name, then Wake.
    static T Wake<T>(GameObject prefab) where T : Page
    {
        T page = prefab.AddComponent<T>();
        prefab.SetActive(true);
        return page;
    }

    static CMCardStrengthen Strengthen(HeroInfo hero)
    {
        // HeroStrengthenPage.OnStrengthenBtn with the attack chosen
        CMCardStrengthen msg = new CMCardStrengthen();
        msg.cardUid = hero.heroId;
        msg.strType = (int)StrType.strTypeAtk;
        return msg;
    }

    [Fact]
    public void LockHero()
    {
        using (GameHost host = new GameHost())
        {
            HeroInfo hero = Enter(host, "lock")[1];
            Wake<HeroesPage>(PageObject("heroesPage"));
            GameObject prefab = PageObject("singleHeroPage");
            // Made before Wake, so the page's Awake finds it by name.
            UISprite lockIcon = Widget<UISprite>(prefab, "lockIcon");
            HeroInfoPage info = Wake<HeroInfoPage>(prefab);

            // HeroesPage.OnIconClicked shows the hero; its lock button locks it, closing saves the player's locks.
            info.hero2Show = hero;
            info.SendMessage("OnLockHeroBtn");
            info.SendMessage("OnCloseButtonClick");
            // While the hero is locked the icon shows btn_jiesuo, and while unlocked it shows
            // btn_jiasuo.
            Assert.Equal("btn_jiesuo", lockIcon.spriteName);

            // Shown again (ShowPageInfo reads the saved locks): locked, then unlocked by the same button.
            PersistentData.GameDataManager.ReadLock();
            Assert.True(PersistentData.GameDataManager.IsLocked(hero));
            info.SendMessage("OnLockHeroBtn");
            Assert.False(PersistentData.GameDataManager.IsLocked(hero));
            Assert.Equal("btn_jiasuo", lockIcon.spriteName);
        }
    }

    [Fact]
    public void SellHero()
    {
        using (GameHost host = new GameHost())
        {
            HeroInfo[] team = Enter(host, "sell");
            // HeroesSalePage offers no team hero: member 3 leaves the team (HeroSelectPage.OK).
            host.Send(new CMTeamMember(team[1].heroId, team[2].heroId, 0));
            int money = GameManager.instance.playerManager.money;

            // HeroesSalePage.SellSelectedHeroes, at the price its items show
            SMCardSell answer = Assert.IsType<SMCardSell>(host.Send(new CMCardSell(new int[] { team[3].heroId })).message);

            Assert.Equal(0, answer.errCode);
            // The price depends on the hero's quality and level, read from the card exp table.
            Assert.Equal(money + DAO.CardExpTable.GetCardData(team[3].quality, team[3].level).price, GameManager.instance.playerManager.money);
            Assert.Null(GameManager.instance.heroManager.GetHeroInfo(team[3].heroId));
            // Four heroes at entry and one sold.
            Assert.Equal(3, GameManager.instance.GetHeroesInfo().Length);
        }
    }

    [Fact]
    public void SellingAnUnknownCardSellsNothing()
    {
        using (GameHost host = new GameHost())
        {
            HeroInfo[] team = Enter(host, "unknown");
            host.Send(new CMTeamMember(team[1].heroId, team[2].heroId, 0));
            int money = GameManager.instance.playerManager.money;

            // One unknown uid (999) refuses the whole request, so the known card in it is not sold
            // either.
            SMCardSell answer = Assert.IsType<SMCardSell>(host.Send(new CMCardSell(new int[] { team[3].heroId, 999 })).message);

            Assert.NotEqual(0, answer.errCode);
            Assert.Equal(money, GameManager.instance.playerManager.money);
            // All four heroes are still held by the client.
            Assert.Equal(4, GameManager.instance.GetHeroesInfo().Length);
            // The server sold nothing either: the known card alone still sells, for its own price only.
            host.Send(new CMCardSell(new int[] { team[3].heroId }));
            Assert.Equal(money + DAO.CardExpTable.GetCardData(team[3].quality, team[3].level).price, GameManager.instance.playerManager.money);
        }
    }

    [Fact]
    public void UpgradeHero()
    {
        using (GameHost host = new GameHost())
        {
            HeroInfo[] team = Enter(host, "upgrade");
            HeroInfo hero = team[0];
            // AddPage offers no team hero: members 1 and 2 leave the team to be fed.
            host.Send(new CMTeamMember(team[3].heroId, 0, 0));
            int money = GameManager.instance.playerManager.money;
            int expGot = DAO.CardExpTable.GetCardData(team[1].quality, team[1].level).outputExp
                + DAO.CardExpTable.GetCardData(team[2].quality, team[2].level).outputExp;

            // SingleUpgradePage.OnUpgradeBtn with the two in heroes2BeEaten
            SMCardLevelUp answer = Assert.IsType<SMCardLevelUp>(host.Send(new CMCardLevelUp(hero.heroId, new int[] { team[1].heroId, team[2].heroId })).message);

            Assert.Equal(0, answer.errCode);
            // The fee is charged per fed card: two cards at quality 1, level 1.
            Assert.Equal(money - 2 * DAO.CardExpTable.GetCardData(1, 1).gameMoney, GameManager.instance.playerManager.money);
            // 2 x 85 exp: past level 2 (100), short of level 3 (300).
            Assert.Equal(expGot, hero.exp);
            Assert.Equal(2, hero.level);
            // The card id changes with the level, so heroDataId is the id for quality 1 at level
            // 2.
            Assert.Equal(DAO.CardTable.GetNewId(hero.heroDataId, 1, 2), hero.heroDataId);
            Assert.Null(GameManager.instance.heroManager.GetHeroInfo(team[1].heroId));
            Assert.Null(GameManager.instance.heroManager.GetHeroInfo(team[2].heroId));
        }
    }

    [Fact]
    public void StrengthenHero()
    {
        using (GameHost host = new GameHost())
        {
            HeroInfo hero = Enter(host, "strengthen")[0];
            PersistentData.PlayerData player = GameManager.instance.GetPlayerData();
            int money = player.money;
            int stones = player.strStoneCount;
            int attack = hero.attackPoint;
            // Costs of the first attack level: the money and stones the step from level 0 takes.
            Data.StrengthenData level1 = DAO.StrengthenTable.GetStrengthenData((int)StrType.strTypeAtk, 1);

            SMCardStrengthen answer = Assert.IsType<SMCardStrengthen>(host.Send(Strengthen(hero)).message);

            Assert.Equal(0, answer.errCode);
            Assert.Equal(1, hero.atkStrLevel);
            Assert.True(hero.attackPoint > attack);
            Assert.Equal(money - level1.gameMoney, GameManager.instance.playerManager.money);
            Assert.Equal(stones - level1.stoneCount, GameManager.instance.GetPlayerData().strStoneCount);
        }
    }

    [Fact]
    public void StrengthenWithTooFewStonesIsRefused()
    {
        using (GameHost host = new GameHost())
        {
            Enter(host, "nostones");
            // The client holds no stones only after the re-entry inside AfterLongPlay.
            AfterLongPlay(host, "nostones", a => a.strStone = 0);
            HeroInfo hero = GameManager.instance.GetTeamInfo()[0];
            int money = GameManager.instance.playerManager.money;

            SMCardStrengthen answer = Assert.IsType<SMCardStrengthen>(host.Send(Strengthen(hero)).message);

            // HeroStrengthenPage.StrengthenOver shows STONE_NOT_ENOUGH for it.
            Assert.Equal(SMCardStrengthen.ERR_STONE_NOT_ENOUGH, answer.errCode);
            // A refusal changes nothing: no level, no money spent, and stones stay at 0.
            Assert.Equal(0, hero.atkStrLevel);
            Assert.Equal(money, GameManager.instance.playerManager.money);
            Assert.Equal(0, GameManager.instance.GetPlayerData().strStoneCount);
        }
    }

    [Fact]
    public void MeltHero()
    {
        using (GameHost host = new GameHost())
        {
            int uid = Enter(host, "melt")[1].heroId;
            // MeltedPage offers strengthened heroes out of the team.
            AfterLongPlay(host, "melt", a => { a.cards[uid].strLevels = new int[] { 2, 0, 3 }; a.team[1] = 0; });
            HeroInfo hero = GameManager.instance.heroManager.GetHeroInfo(uid);
            // The stones MeltedPage.OnItemClicked tells will come back
            int stones = GameManager.instance.GetPlayerData().strStoneCount
                + DAO.StrengthenTable.GetStrengthenData(0, 2).decomCount + DAO.StrengthenTable.GetStrengthenData(2, 3).decomCount;
            MeltedPage page = Wake<MeltedPage>(PageObject("meltedPage"));
            // Assigned after Wake; the page writes the stone count here.
            page.stoneLabel = Widget<UILabel>(page.gameObject, "stoneLabel");

            // MeltedPage.OnOkBtn, with the page's own receiver (its list refresh after that needs the scroll panel of
            // the game0 prefab, which this scene does not have)
            GameNetwork.Server.instance.Send(new CMCardUnStrengthen { cardUid = uid }, new EventReceiver(page.gameObject, "MeltingOver"));
            Assert.True(Engine.RunUntil(() => page.stoneLabel.text == stones.ToString(), 60), "not melted");

            Assert.Equal(stones, GameManager.instance.GetPlayerData().strStoneCount);
            Assert.False(PersistentData.GameDataManager.IsStrengthened(hero));
        }
    }

    [Fact]
    public void BreakThroughHero()
    {
        using (GameHost host = new GameHost())
        {
            HeroInfo[] team = Enter(host, "tupo");
            int uid = team[1].heroId;
            int[] mats = new int[] { team[2].heroId, team[3].heroId };
            int kind = team[1].heroDataId;
            // The card id and exp of quality 1's top level, so the hero reads as max level after
            // re-entry.
            int top = DAO.CardTable.GetNewId(kind, 1, Page.GetQualityMaxLevel(1));
            int topExp = DAO.CardExpTable.GetCardData(1, Page.GetQualityMaxLevel(1)).exp;
            // Member 1 at its quality's top level, members 2 and 3 cards of its kind, all three out of the team
            // (BreakThroughPage takes no team hero as material).
            AfterLongPlay(host, "tupo", a =>
            {
                a.cards[uid].cardId = top;
                a.cards[uid].exp = topExp;
                // The materials take the entry card id of member 1, which is the same kind.
                a.cards[mats[0]].cardId = a.cards[mats[1]].cardId = kind;
                // Slots 1 to 3 are emptied, so only the leader stays in the team.
                a.team[1] = a.team[2] = a.team[3] = 0;
            });
            HeroInfo hero = GameManager.instance.heroManager.GetHeroInfo(uid);
            Assert.True(hero.isMaxLevel);
            int money = GameManager.instance.playerManager.money;

            // BreakThroughPage.OnBreakThroughBtn: below S+ two materials, 50000 for quality 1
            SMCardTupo answer = Assert.IsType<SMCardTupo>(host.Send(new CMCardTupo(uid, mats)).message);

            Assert.Equal(0, answer.errCode);
            Assert.Equal(2, hero.quality);
            // The quality rises but the level stays at quality 1's top.
            Assert.Equal(Page.GetQualityMaxLevel(1), hero.level);
            Assert.Equal(money - 50000, GameManager.instance.playerManager.money);
            Assert.Null(GameManager.instance.heroManager.GetHeroInfo(mats[0]));
            Assert.Null(GameManager.instance.heroManager.GetHeroInfo(mats[1]));
        }
    }

    [Fact]
    public void BreakThroughPageTestKeysPlayNothing()
    {
        using (GameHost host = new GameHost())
        {
            Enter(host, "keys");
            GameObject prefab = PageObject("heroBreakThroughPage");
            GameObject moneyPanel = Child(prefab, "moneyPanel");
            UILabel maxLevelLabel = Widget<UILabel>(prefab, "maxLevelLabel");
            // A marker value: any change by the page would replace it.
            maxLevelLabel.text = "20";
            Wake<BreakThroughPage>(prefab);

            // The editor's test keys (space plays the breakthrough, A a label's change), pressed in the player before
            // any reply: the page stays as it was.
            Engine.PressKey(KeyCode.Space);
            Engine.Step();
            Engine.PressKey(KeyCode.A);
            // The result is ignored on purpose. The wait only gives a change the chance to happen,
            // and the asserts below expect none.
            Engine.RunUntil(() => maxLevelLabel.text != "20", 1);

            Assert.True(moneyPanel.activeSelf);
            Assert.Equal("20", maxLevelLabel.text);
        }
    }

    // The drawStonePage prefab: the children DrawStonePage's Awake looks up, and the animations it plays.
    static DrawStonePage StonePage()
    {
        GameObject prefab = PageObject("drawStonePage");
        // Empty clips under the names the page plays, so playing them finds a clip.
        prefab.AddComponent<Animation>().AddClip(new AnimationClip(), "drawStonePageAppear");
        foreach (string label in new[] { "stoneCountLabel", "useStoneLabel", "drawLabel", "noOfGaiyunLabel" })
        {
            Widget<UILabel>(prefab, label);
        }
        Widget<UISprite>(prefab, "chouquSprite");
        Child(prefab, "chouquBtn");
        Child(prefab, "getBtn");
        Widget<UITexture>(prefab, "selectFrame").gameObject.AddComponent<Animation>().AddClip(new AnimationClip(), "selectFrameScale");
        // stone0 to stone8, the nine children the page looks up.
        for (int i = 0; i < 9; i++)
        {
            Child(prefab, "stone" + i);
        }
        return Wake<DrawStonePage>(prefab);
    }

    static T Part<T>(Page page, string name) where T : Component
    {
        // First throws when no child has the name, so a missing child fails here.
        return page.GetComponentsInChildren<T>().First(c => c.name == name);
    }

    [Fact]
    public void DrawStones()
    {
        using (GameHost host = new GameHost())
        {
            Enter(host, "stones");
            int gold = GameManager.instance.playerManager.gold;
            int stones = GameManager.instance.GetPlayerData().strStoneCount;

            // DrawStonePage.ShowPageInfo, then OnDrawButton: a draw, the free change of luck, one for gold
            SMStoneDrawState state = Assert.IsType<SMStoneDrawState>(host.Send(new CMStoneDrawState()).message);
            // No draw is in progress at entry, and index returns to 0 once the stones are taken.
            Assert.Equal(0, state.index);
            SMStoneDraw draw = Assert.IsType<SMStoneDraw>(host.Send(new CMStoneDraw()).message);
            SMStoneAdjust free = Assert.IsType<SMStoneAdjust>(host.Send(new CMStoneAdjust()).message);
            SMStoneAdjust paid = Assert.IsType<SMStoneAdjust>(host.Send(new CMStoneAdjust()).message);

            Assert.Equal(state.drawTime - 1, draw.drawTime);
            // A draw gives a stone index above 0, and neither change of luck lowers it.
            Assert.True(draw.index > 0 && free.index >= draw.index && paid.index >= free.index);
            Assert.Equal(0, free.adjTime);
            // Only the second change of luck costs gold. The first has adjTime 0 and is free.
            Assert.Equal(gold - GameConfig.DRAW_STONE_ADJUST_NEED_GOLD, GameManager.instance.playerManager.gold);

            // OnGetBtn, with the page's own receiver GetStone
            DrawStonePage page = StonePage();
            UILabel stoneCountLabel = Part<UILabel>(page, "stoneCountLabel");
            page.SendMessage("OnGetBtn");
            // The reply reaches the page's GetStone, so the wait ends when the count changes.
            Assert.True(Engine.RunUntil(() => GameManager.instance.GetPlayerData().strStoneCount != stones, 60), "no stones");

            Assert.True(GameManager.instance.GetPlayerData().strStoneCount > stones);
            Assert.Equal(GameManager.instance.GetPlayerData().strStoneCount.ToString(), stoneCountLabel.text);
            Assert.Equal(0, Assert.IsType<SMStoneDrawState>(host.Send(new CMStoneDrawState()).message).index);
        }
    }

    [Fact]
    public void ChangeOfLuckWithTooLittleGoldKeepsTheDraw()
    {
        using (GameHost host = new GameHost())
        {
            Enter(host, "luckless");
            // A draw at the third stone, the free change of luck used, less gold than a paid one.
            AfterLongPlay(host, "luckless", a => { a.stoneIndex = 3; a.stoneAdjustsLeft = 0; a.gold = 0; });
            DrawStonePage page = StonePage();
            Animation frame = Part<Animation>(page, "selectFrame");
            page.ShowPageInfo();
            // The frame's animation playing shows the page has applied the draw state.
            Assert.True(Engine.RunUntil(() => frame.IsPlaying("selectFrameScale"), 60), "no draw state");

            // OnDrawButton (the change of luck) offers the recharge and sends nothing: the draw stays on.
            page.SendMessage("OnDrawButton");
            // Nothing is sent, so a single step is enough for the page to act.
            Engine.Step();

            Assert.True(frame.IsPlaying("selectFrameScale"));
        }
    }

    [Fact]
    public void SetTeam()
    {
        using (GameHost host = new GameHost())
        {
            HeroInfo[] team = Enter(host, "team");

            // HeroSelectPage.OK choosing members: member 2 leaves, the others keep their places.
            SMTeamMembers members = Assert.IsType<SMTeamMembers>(host.Send(new CMTeamMember(team[1].heroId, 0, team[3].heroId)).message);
            Assert.Equal(0, members.errCode);
            Assert.Equal(new HeroInfo[] { team[0], team[1], null, team[3] }, GameManager.instance.GetTeamInfo());

            // HeroSelectPage.OnItemClicked choosing the leader: member 1 leads and leaves its place empty, the old
            // leader leaves the team (the team the page sets after the reply).
            SMTeamLeader leader = Assert.IsType<SMTeamLeader>(host.Send(new CMTeamLeader { leaderCardUid = team[1].heroId }).message);
            Assert.Equal(0, leader.errCode);
            Assert.Equal(new HeroInfo[] { team[1], null, null, team[3] }, GameManager.instance.GetTeamInfo());
            // The player's zhandouli is the reply's teamPower.
            Assert.Equal(leader.teamPower, GameManager.instance.GetPlayerData().zhandouli);

            // MyArmyPage shows the formations the player has, at the one PlayerData.formation holds for CMStartFight.
            Assert.Contains(GameManager.instance.GetPlayerData().formation, GameManager.instance.playerManager.GetFormations());
        }
    }

    // The heroItem row template (PageItems/heroItem).
    static GameObject HeroRow()
    {
        GameObject row = RowTemplate("heroItem");
        HeroItem item = row.AddComponent<HeroItem>();
        item.jobSprite = Widget<UISprite>(row, "jobSprite");
        item.itemInfo = new HeroItem.HeroItemInfo();
        item.itemInfo.lockIcon = Widget<UISprite>(row, "lockIcon");
        item.itemInfo.heroName = Widget<UILabel>(row, "heroName");
        item.itemInfo.gongjiliLabel = Widget<UILabel>(row, "gongjiliLabel");
        item.itemInfo.fangyuliLabel = Widget<UILabel>(row, "fangyuliLabel");
        item.itemInfo.xueliangLabel = Widget<UILabel>(row, "xueliangLabel");
        return row;
    }

    [Fact]
    public void HeroListShowsEachHeroOnceInItsOwnRow()
    {
        using (GameHost host = new GameHost())
        {
            HeroInfo[] team = Enter(host, "list");
            // Two members leave the team: the list shows the team first, then the others by sortId.
            host.Send(new CMTeamMember(team[1].heroId, 0, 0));
            // Expected order: the leader and member 1 still in the team, then members 2 and 3 by
            // sortId.
            string[] names = team.Take(2).Concat(team.Skip(2).OrderBy(h => h.cardData.sortId)).Select(h => h.name).ToArray();
            GameObject gui = GameHost.ListGUI();
            GameObject prefab = PageObject("heroesPage");
            HeroesPage page = Wake<HeroesPage>(prefab);
            // Inactive again so ToHeroesPage below is what shows it.
            prefab.SetActive(false);
            GameHost.SetItemTemplate(page, HeroRow());

            // The second visit (GameGUI keeps the page) lists the same rows again.
            HeroItem[] rows = new HeroItem[0];
            for (int visit = 0; visit < 2; visit++)
            {
                gui.SendMessage("ToHeroesPage");
                HeroItem[] last = rows;
                // The first row must differ from the last visit's, so the rows read are this
                // visit's, not the previous ones.
                Assert.True(Engine.RunUntil(() => (rows = ScrollPage.mountPt.GetComponentsInChildren<HeroItem>()).Length > 0 && rows[0] != last.FirstOrDefault(), 5), "rows not shown");
                Assert.Equal(names, rows.Select(row => row.itemInfo.heroName.text));
                Assert.Equal(names, rows.Select(row => row.heroInfo.name));
            }
        }
    }
}
