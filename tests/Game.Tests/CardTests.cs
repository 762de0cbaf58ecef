using System;
using System.Linq;
using UnityEngine;
using GameNetwork;
using Xunit;
using static GameHost;
using static Host;

// The card jobs (issue 11): fragments, card register, gold draw and friend draw, each from its page's request
// through the stand-in's reply to GameManager's state.
public class CardTests
{
    // A list item as the page's item prefab makes it (inactive: only the page's handler reads it).
    static T Item<T>(string name) where T : HeroHeadItem
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        T item = go.AddComponent<T>();
        item.headIcon = Head(go, "headIcon");
        return item;
    }

    // The OK button of the page's ModelDialog.
    static void ClickOk()
    {
        foreach (Transform t in GameGUI.instance.GetComponentsInChildren<Transform>())
        {
            // Every continueBtn found is clicked, not only the first.
            if (t.name == "continueBtn")
            {
                t.gameObject.SendMessage("OnClick");
            }
        }
    }

    static HeroInfo WaitForNewHero(int count)
    {
        Assert.True(Engine.RunUntil(() => GameManager.instance.GetHeroesInfo().Length > count, 60), "no card added");
        HeroInfo[] heroes = GameManager.instance.GetHeroesInfo();
        // The new card is taken to be the last of GetHeroesInfo. count is the length from before
        // the request.
        return heroes[heroes.Length - 1];
    }

    // The fragCombineItem row template (PageItems/fragCombineItem).
    static GameObject FragRow()
    {
        GameObject row = RowTemplate("fragCombineItem");
        FragCombineItem item = row.AddComponent<FragCombineItem>();
        item.jobSprite = Widget<UISprite>(row, "jobSprite");
        item.nameLabel = Widget<UILabel>(row, "nameLabel");
        item.fragInfo = Widget<UILabel>(row, "fragInfo");
        item.collected = Child(row, "collected");
        item.uncollected = Child(row, "uncollected");
        return row;
    }

    [Fact]
    public void CombineFragmentsThenDecomposeTheCard()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("frags", "secret");
            PersistentData.PlayerData player = GameManager.instance.playerManager.playerData;
            // The account must start with exactly one kind of fragment, or Single fails here.
            CardFragmentInfo held = Assert.Single(GameManager.instance.cardFragmentManager.GetFragments());
            int money = player.money;
            int heroes = GameManager.instance.GetHeroesInfo().Length;

            // FragCombinePage with the children its InitializeVariables finds, shown by GameGUI with its rows.
            GameObject gui = GameHost.ListGUI();
            GameObject go = PageObject("fragCombinePage");
            foreach (string label in new[] { "useOrbsLabel", "switchBtnLabel", "noOfSoulsLabel", "nameLabel", "soulsNameLabel" })
            {
                Widget<UILabel>(go, label);
            }
            new GameObject("switchBtn").transform.parent = go.transform;
            new GameObject("getCardDialog").transform.parent = go.transform;
            Widget<UIToggle>(go, "Checkbox");
            Head(go, "headIcon");
            FragCombinePage combine = go.AddComponent<FragCombinePage>();
            go.SetActive(true);
            // Off again after Awake, so the row template is set before ToFragCombinePage shows the
            // page.
            go.SetActive(false);
            SetItemTemplate(combine, FragRow());
            gui.SendMessage("ToFragCombinePage");
            FragCombineItem item = null;
            Assert.True(Engine.RunUntil(() => (item = ScrollPage.mountPt.GetComponentsInChildren<FragCombineItem>().FirstOrDefault()) != null, 5), "rows not shown");

            item.SendMessage("OnClick");
            ClickOk();
            HeroInfo hero = WaitForNewHero(heroes);

            // Fragments (one card's worth) spent, no soul stones, the quality-3 price; the card is the fragment's.
            Assert.Equal(held.cardFragmentData.cardId, hero.heroDataId);
            Assert.Equal(money - 120000, player.money);
            Assert.Empty(GameManager.instance.cardFragmentManager.GetFragments());
            // Combining adds no soul stones. The 50 are what the account starts with, and they
            // count again in the decompose step.
            Assert.Equal(50, player.soulsCount);
            // The row shows no fragment left, and another card to combine with the 50 soul stones (10 are needed).
            Assert.Equal(0, item.sumCount);
            Assert.True(item.canCombine);

            // FragDecomposePage: an R card gives the 10 soul stones its dialog offers.
            GameObject page = PageObject("fragDecomposePage");
            FragDecomposePage decompose = page.AddComponent<FragDecomposePage>();
            decompose.soulsLabel = Widget<UILabel>(page, "soulsLabel");
            decompose.spiritLabel = Widget<UILabel>(page, "spiritLabel");
            page.SetActive(true);
            FragDecomposeItem decomposeItem = Item<FragDecomposeItem>("fragDecomposeItem");
            decomposeItem.headIcon.heroInfo = hero;

            decompose.SendMessage("OnItemClicked", decomposeItem.gameObject);
            ClickOk();
            // The wait ends only once heroManager no longer knows the card's heroId.
            Assert.True(Engine.RunUntil(() => GameManager.instance.heroManager.GetHeroInfo(hero.heroId) == null, 60), "card not decomposed");

            Assert.Equal(heroes, GameManager.instance.GetHeroesInfo().Length);
            // 50 held plus the 10 an R card gives makes 60. The label must show the same number.
            Assert.Equal(60, player.soulsCount);
            Assert.Equal("60", decompose.soulsLabel.text);
            // DecomposeOver shows the page again (ToFragDecomposePage), without the card.
            Assert.Same(decompose, GameGUI.instance.currPage);
        }
    }

    [Fact]
    public void RegisterCardsAndExchangeTheRow()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("regist", "secret");
            // Draws hand out the table's first card of each kind in turn: the 13th to 15th are quality 1's first row.
            for (int i = 0; i < 15; i++)
            {
                // Replies are not checked here. A failed draw shows up only when Array.Find below
                // finds no card.
                host.Send(new CMGoldCardDraw { count = 1 });
            }
            Data.CardRegisterData row = DAO.CardRegisterTable.GetCardRegister(1)[0];
            int[] kinds = { row.typeNumber1, row.typeNumber2, row.typeNumber3 };

            // GeneralRecordPage.OnRegBtn: one card the page offers (not in the team) at each of the row's places.
            for (int index = 0; index < 3; index++)
            {
                // If no drawn card fits, Find gives null and the next line throws. Team cards are
                // left out, as the page leaves them out.
                HeroInfo hero = Array.Find(GlobalInfo.heroesInfo, h => h.quality == 1 && h.typeNumber == kinds[index]
                    && !PersistentData.GameDataManager.IsTeamHero(h));
                host.Send(new CMCardRegist(1, 1, index, new int[] { hero.heroId }));
                Assert.Null(GameManager.instance.heroManager.GetHeroInfo(hero.heroId));
            }
            CardRegistData data = GameManager.instance.cardRegistManager.GetQualityData(1).datas[0];
            // One card registered at each of the three places, and no exchange yet.
            Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { data.regist1Count, data.regist2Count, data.regist3Count, data.exchangeCount });

            // GeneralRecordPage.OnExchangeBtn (HeroInfoPage's exchange button): one of each for the row's card.
            int heroes = GameManager.instance.GetHeroesInfo().Length;
            host.Send(new CMCardRegistAccept { quality = 1, row = 1 });

            Assert.Equal(row.itemId, WaitForNewHero(heroes).heroDataId);
            data = GameManager.instance.cardRegistManager.GetQualityData(1).datas[0];
            // The exchange spends one of each count and adds one exchange.
            Assert.Equal(new[] { 0, 0, 0, 1 }, new[] { data.regist1Count, data.regist2Count, data.regist3Count, data.exchangeCount });
            // Entering again, SMCardRegistList brings the record back.
            host.Logout();
            host.LoginAndEnter("regist", "secret");
            Assert.Equal(1, GameManager.instance.cardRegistManager.GetQualityData(1).datas[0].exchangeCount);
        }
    }

    [Fact]
    public void ChosenCardStaysCheckedOnItsNextShowing()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("chooser", "secret");
            Data.CardData kind = GameManager.instance.GetTeamInfo()[1].cardData;
            // 21 more cards of a team member's kind: GeneralSelectPage lists them on two pages of 20.
            host.server.ChangeAccount(GameNetwork.Server.instance.accountId, a =>
            {
                // uids 900000 to 900020 make 21 cards. 21 is more than 20, so a second page
                // exists.
                for (int uid = 900000; uid < 900021; uid++)
                {
                    a.cards[uid] = new GameServer.Account.Card { uid = uid, cardId = kind.id };
                }
            });
            // Logging in again loads the cards that ChangeAccount added.
            host.LoginAndEnter("chooser", "secret");
            GameHost.ListGUI();
            GameObject go = PageObject("generalSelectPage");
            GeneralSelectPage page = go.AddComponent<GeneralSelectPage>();
            go.SetActive(true);
            go.SetActive(false);
            SetItemTemplate(page, HeroSelectRow());
            GeneralSelectPage.selectedCard = kind;
            GameGUI.instance.ShowPage(page);
            HeroSelectItem[] rows = new HeroSelectItem[0];
            // Done only when the first row differs from the one given. The old rows left in place
            // are then not taken for the flipped page. On the first call rows is empty, so
            // FirstOrDefault gives null and any row counts.
            Func<HeroSelectItem[], bool> shown = last => Engine.RunUntil(() => (rows = ScrollPage.mountPt.GetComponentsInChildren<HeroSelectItem>()).Length > 0 && rows[0] != last.FirstOrDefault(), 5);
            Assert.True(shown(rows), "rows not shown");

            // The first card is chosen, the next page shown, then this one again.
            HeroInfo chosen = rows[0].heroInfo;
            rows[0].SendMessage("OnClick");
            Assert.True(rows[0].check.isChecked);
            // Flipping away and back rebuilds the rows, which is what tests that the check is
            // kept.
            page.CheckFlipPage(ScrollPage.FlipType.Next);
            Assert.True(shown(rows), "next page not shown");
            page.CheckFlipPage(ScrollPage.FlipType.Previous);
            Assert.True(shown(rows), "first page not shown again");

            Assert.Same(chosen, rows[0].heroInfo);
            Assert.True(rows[0].check.isChecked);
        }
    }

    [Fact]
    public void GoldDraw()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("gold", "secret");
            GameObject go = PageObject("goldDrawPage");
            GoldDrawPage page = go.AddComponent<GoldDrawPage>();
            page.label2 = Widget<UILabel>(go, "label2");
            page.label3 = Widget<UILabel>(go, "label3");
            go.SetActive(true);
            int gold = GameManager.instance.playerManager.gold;
            int heroes = GameManager.instance.GetHeroesInfo().Length;

            // Shown, it asks the draw state (CMGoldCardDrawState); its draw button draws one card.
            page.ShowPageInfo();
            // label2 is enabled only once the draw state has come back.
            Assert.True(Engine.RunUntil(() => page.label2.enabled, 60), "no draw state");
            Assert.Equal(string.Format(StringResource.TEXT_GOLD_DRAW_NEED_GOLD, 30), page.label3.text);
            page.SendMessage("OnDraw1Click");
            HeroInfo hero = WaitForNewHero(heroes);

            Assert.Equal(gold - 30, GameManager.instance.playerManager.gold);
            // The first card of the table (the first kind, quality 0).
            Assert.Equal(2001, hero.heroDataId);
            Assert.Equal(string.Format(StringResource.TEXT_GOLD_DRAW_TIME, 1), page.label2.text);
        }
    }

    [Fact]
    public void GoldDrawWithTooLittleGoldChangesNothing()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("poor", "secret");
            while (GameManager.instance.playerManager.gold >= 30)
            {
                // Each draw costs 30 gold, so the loop ends below 30. With 100 gold, three draws
                // leave 10.
                host.Send(new CMGoldCardDraw { count = 1 });
            }
            int gold = GameManager.instance.playerManager.gold;
            int heroes = GameManager.instance.GetHeroesInfo().Length;

            SMGoldCardDraw answer = Assert.IsType<SMGoldCardDraw>(host.Send(new CMGoldCardDraw { count = 1 }).message);

            Assert.Equal(SMGoldCardDraw.ERR_GOLD_NOT_ENOUGH, answer.errCode);
            Assert.Equal(gold, GameManager.instance.playerManager.gold);
            Assert.Equal(heroes, GameManager.instance.GetHeroesInfo().Length);
        }
    }

    [Fact]
    public void FriendDraw()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("friendly", "secret");
            GameObject go = PageObject("friendDrawPage");
            FriendDrawPage page = go.AddComponent<FriendDrawPage>();
            page.label2 = Widget<UILabel>(go, "label2");
            page.label3 = Widget<UILabel>(go, "label3");
            go.SetActive(true);
            // Points and card count are read after ShowPageInfo, so the draw below is the only
            // change.
            page.ShowPageInfo();
            int points = GameManager.instance.playerManager.playerData.friendPoint;
            int heroes = GameManager.instance.GetHeroesInfo().Length;

            page.SendMessage("OnDraw1Click");
            HeroInfo hero = WaitForNewHero(heroes);

            // 200 friend points a card; the first card of the table.
            Assert.Equal(points - 200, GameManager.instance.playerManager.playerData.friendPoint);
            Assert.Equal(2001, hero.heroDataId);
            Assert.Equal(string.Format(StringResource.TEXT_FP_DRAW_HAVE_FP, points - 200), page.label2.text);
        }
    }
}
