using System.Collections.Generic;
using UnityEngine;
using GameNetwork;
using Xunit;
using static GameHost;
using static Host;

// The rune jobs (issue 12), each from its page's request through the stand-in's reply to GameManager's runeManager.
public class RuneTests
{
    // RuneStorePage with the children its Awake and OnDrawOver use.
    static RuneStorePage StorePage()
    {
        GameObject go = PageObject("runeStorePage");
        // Five shops, numbered 0 to 4, each with its frame and texture; Draw finds a shop by the
        // name "shop" plus the player's curRuneShopType, so these names must stay in step with it.
        for (int i = 0; i < 5; i++)
        {
            new GameObject("shop" + i).transform.parent = go.transform;
            Widget<UISprite>(go, "shopFrame" + i);
            Widget<UITexture>(go, "shopTex" + i);
        }
        Widget<UILabel>(go, "nameLabel");
        Widget<UISprite>(go, "runeIconSprite");
        Widget<UISprite>(go, "runeFrameSprite");
        Widget<UILabel>(go, "drawInstruLabel");
        new GameObject("runeBk").transform.parent = go.transform;
        Widget<Animation>(go, "centerRune").AddClip(new AnimationClip(), "drawRuneAppear");
        Widget<Animation>(go, "drawRuneAppearShake").AddClip(new AnimationClip(), "drawRuneAppearShake");
        // The component is added only after every named child exists, so whenever its Awake runs,
        // the children it binds are already in place.
        RuneStorePage page = go.AddComponent<RuneStorePage>();
        go.SetActive(true);
        return page;
    }

    // A click on the shop RuneStorePage offers (DrawRune); returns the rune its OnDrawOver added to GameManager.
    static Data.RuneData Draw(RuneStorePage page)
    {
        // The count is taken before the click, so a rune already in the bag cannot satisfy the
        // wait below.
        int count = GameManager.instance.runeManager.GetRuneCount();
        // For example, shop type 0 gives "shop0"; DrawRune shows that type 1 follows a draw, so a
        // second Draw on the same page clicks "shop1".
        string shop = "shop" + GameManager.instance.playerManager.playerData.curRuneShopType;
        // If no child has that name, no message is sent and the wait fails with "no rune drawn".
        foreach (Transform t in page.GetComponentsInChildren<Transform>())
        {
            if (t.name == shop)
            {
                page.SendMessage("DrawRune", t.gameObject);
            }
        }
        Assert.True(Engine.RunUntil(() => GameManager.instance.runeManager.GetRuneCount() > count, 60), "no rune drawn");
        // The new rune is taken to be the last entry of runesData, so this relies on a drawn rune
        // being appended at the end.
        Data.RuneData[] runes = GlobalInfo.runesData;
        return runes[runes.Length - 1];
    }

    [Fact]
    public void RuneBagInfoAndLock()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("runes1", "secret");
            Data.RuneData drawn = Draw(StorePage());
            // The bag is the server's rune list (SMRuneList) when the player enters again.
            host.Logout();
            host.LoginAndEnter("runes1", "secret");
            // Single also proves that re-entering rebuilds the bag rather than adding to it:
            // exactly the one drawn rune is there.
            Data.RuneData rune = Assert.Single(GlobalInfo.runesData);
            Assert.Equal(drawn.uid, rune.uid);
            Assert.Equal(drawn.runeId, rune.runeId);

            // A RuneItem's icon (RuneHeadItem.ToRuneInfoPage) shows it in RuneInfoPage, whose lock button locks it.
            GameObject go = PageObject("runeInfoPage");
            Widget<UISlider>(go, "expBar");
            UILabel expLabel = Widget<UILabel>(go, "lsExpLabel");
            Widget<UILabel>(go, "lsLevelLabel");
            Widget<UILabel>(go, "equiperInfoLabel");
            RuneInfoPage info = go.AddComponent<RuneInfoPage>();
            info.nameLabel = Widget<UILabel>(go, "nameLabel");
            info.runeIcon = Widget<UISprite>(go, "runeIcon");
            info.runeKuang = Widget<UISprite>(go, "runeKuang");
            info.dengji = Widget<UILabel>(go, "dengji");
            info.gongjili = Widget<UILabel>(go, "gongjili");
            info.shuxingValue = Widget<UILabel>(go, "shuxingValue");
            info.lockIcon = Widget<UISprite>(go, "lockIcon");
            info.bklockIcon = Widget<UISprite>(go, "bklockIcon");
            info.closeBt1 = new GameObject("closeBt1");
            info.closeBt2 = new GameObject("closeBt2");
            // Both statics must be set before ToRuneInfoPage, because the page reads them when it
            // is shown.
            RuneInfoPage.runeShow = rune;
            RuneInfoPage.isCanLock = true;
            GameGUI.instance.SendMessage("ToRuneInfoPage");
            Assert.Equal(rune.runeTmp.name, info.nameLabel.text);
            // A freshly drawn level-1 rune has 0 exp out of the 100 that level 2 needs.
            Assert.Equal("0/100", expLabel.text);

            // The listener is registered only around OnLockBtn and dropped right after. The
            // asserts below therefore rely on the LockRuneMessage being posted during that call.
            LockRuneMessage posted = null;
            Listener listener = m => posted = (LockRuneMessage)m;
            lsMessageManager.AddListener(typeof(LockRuneMessage), listener);
            info.SendMessage("OnLockBtn");
            lsMessageManager.DropListener(listener);

            // Locking shows up in three places: runeManager's copy has isLock 1, the icon turns to
            // btn_jiesuo, and the posted message carries the rune's uid.
            Assert.Equal(1, GameManager.instance.runeManager.GetRuneData(rune.uid).isLock);
            Assert.Equal("btn_jiesuo", info.lockIcon.spriteName);
            // RunePackagePage's listener: lockUnlock 0 shows the rune's lock icon.
            Assert.Equal(rune.uid, posted.uId);
            Assert.Equal(0, posted.lockUnlock);

            // Shown with no rune, the page offers no lock and its close button.
            RuneInfoPage.runeShow = null;
            GameGUI.instance.SendMessage("ToRuneInfoPage");
            Assert.False(info.lockIcon.gameObject.activeSelf);
            Assert.True(info.closeBt2.activeSelf);
        }
    }

    [Fact]
    public void DrawRune()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("runes2", "secret");
            // Money is read after login and before the draw, so the difference below is the shop
            // price alone.
            int money = GameManager.instance.playerManager.money;

            Data.RuneData rune = Draw(StorePage());

            // Shop 0 costs 500 and leads to shop 1; the rune is the first first-level rune of the table.
            Assert.Equal(money - 500, GameManager.instance.playerManager.money);
            Assert.Equal(1, GameManager.instance.playerManager.playerData.curRuneShopType);
            Assert.Equal(1001, rune.runeId);
            Assert.Equal(1, rune.runeTmp.level);
            Assert.Equal(0, rune.bagPostion);
        }
    }

    [Fact]
    public void EquipRune()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("runes3", "secret");
            Data.RuneData rune = Draw(StorePage());
            // This picks the first hero whose card has rune slots; if no hero has one, hero is
            // null and the next line throws.
            HeroInfo hero = System.Array.Find(GlobalInfo.heroesInfo, h => h.cardData.runeCount > 0);
            int attack = hero.attackPoint;

            // HeroEquipPage's empty slot 0 opens RuneEquipSelectPage, whose item sends the hero's runes with the chosen one.
            HeroEquipPage.hero2Show = hero;
            GameObject equip = PageObject("heroEquipPage");
            equip.AddComponent<HeroEquipPage>();
            equip.SetActive(true);
            equip.SendMessage("OnButtonDown_0");
            // With slot 0 empty, the select page gets no rune uid to replace, shown as 0.
            Assert.Same(hero, RuneEquipSelectPage.hero2Show);
            Assert.Equal(0, RuneEquipSelectPage.runeUid);
            GameObject select = PageObject("runeEquipSelectPage");
            select.AddComponent<RuneEquipSelectPage>();
            select.SetActive(true);
            // Clearing this means the wait below passes only once the equip reply's handling sets
            // it back to the hero.
            HeroEquipPage.hero2Show = null;
            // The request goes out directly, with select's OnRuneEquipped as the receiver, in
            // place of a click on a select item.
            GameNetwork.Server.instance.Send(new CMRuneEquip(new int[] { rune.uid }, hero.heroId), new EventReceiver(select, "OnRuneEquipped"));
            Assert.True(Engine.RunUntil(() => HeroEquipPage.hero2Show == hero, 60), "no reply");

            Assert.Equal(rune.uid, hero.heroData.runes[0]);
            // A bagPostion of 1 marks the rune as equipped; unequipping below brings it back to 0.
            Assert.Equal(1, rune.bagPostion);
            // Equipping raises attack by the rune's runeValue, and removing the rune restores the
            // earlier value exactly.
            Assert.Equal(attack + rune.runeTmp.runeValue, hero.attackPoint);

            // A card the player has not: the refusal still reaches the receiver.
            Assert.IsType<SMRuneEquip>(host.Send(new CMRuneEquip(new int[] { rune.uid }, 999)).message);
            // No rune array: the card's runes come off.
            host.Send(new CMRuneEquip(null, hero.heroId));
            Assert.Equal(0, hero.heroData.runes[0]);
            Assert.Equal(0, rune.bagPostion);
            Assert.Equal(attack, hero.attackPoint);
        }
    }

    // A rune icon (RuneIcon's templates) with the sprites its rune setter fills.
    static RuneIcon RuneIcon(GameObject go)
    {
        RuneIcon icon = go.AddComponent<RuneIcon>();
        icon.headIcon = Widget<UISprite>(go, "headIcon");
        icon.frameIcon = Widget<UISprite>(go, "frameIcon");
        return icon;
    }

    [Fact]
    public void UpgradeRune()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("runes4", "secret");
            RuneStorePage store = StorePage();
            Data.RuneData rune = Draw(store);
            List<Data.RuneData> fed = new List<Data.RuneData>();
            for (int i = 0; i < 6; i++)
            {
                // Seven runes in all: the one to upgrade and six to feed it, all drawn from the
                // same page.
                fed.Add(Draw(store));
            }
            ListGUI();
            GameObject go = PageObject("runeUpgradePage");
            UISlider slider = Widget<UISlider>(go, "expSlider");
            slider.gameObject.AddComponent<IncSliderBar>();
            UILabel addLabel = Widget<UILabel>(go, "attrAddLabel");
            foreach (string name in new[] { "attrNameLabel", "attrValueLabel", "levelLabel", "expNeedLabel", "expGotLabel" }) Widget<UILabel>(go, name);
            Widget<UISprite>(go, "expFg");
            GameObject mats = Child(go, "matContainer");
            RuneIcon(Child(go, "rune2BeUpgraded"));
            GameObject templates = new GameObject("templates");
            templates.SetActive(false);
            // This points RuneIcon's private static matRuneIcon2 at an icon built under the
            // inactive templates object.
            typeof(RuneIcon).GetField("matRuneIcon2", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, RuneIcon(Child(templates, "matRuneIcon")).gameObject);
            RuneUpgradePage page = go.AddComponent<RuneUpgradePage>();
            go.SetActive(true);
            Page.blackMaskSprite = Widget<UISprite>(GameGUI.instance.gameObject, "blackMaskSprite");

            // RuneItem's upgrade button, then RuneUpgradeSelectPage's choices, each shown by ShowPageInfo, then the upgrade button.
            RuneUpgradePage.runeBeUpgraded = rune;
            // A level-2 rune of 260 exp gives 40 + 260, the 300 that level 3, the last, needs: the bar ends full.
            RuneUpgradePage.selectComplete(new List<Data.RuneData> { new Data.RuneData { runeTmp = DAO.RuneTable.GetRuneTmp(1002), runeExp = 260 } });
            page.ShowPageInfo();
            // The wait ends once the slider leaves 0; the value must then be exactly 1.
            Assert.True(Engine.RunUntil(() => slider.sliderValue != 0, 5), "bar end not shown");
            Assert.Equal(1f, slider.sliderValue);
            // Back with the six: their icons alone, and the bonus of level 2 (120 exp), the level they reach.
            RuneUpgradePage.selectComplete(fed);
            page.ShowPageInfo();
            Engine.Step();
            // Only six material icons remain, so the earlier selection's icon was not kept.
            Assert.Equal(6, mats.transform.childCount);
            Assert.Equal("+20", addLabel.text);
            page.SendMessage("OnUpgradeBtn");
            // Seven runes minus the six consumed leaves one, which is how the reply is detected.
            Assert.True(Engine.RunUntil(() => GameManager.instance.runeManager.GetRuneCount() == 1, 60), "no reply");

            // Six level-1 runes give 6 x 20 exp: 120 reaches level 2 (100), not level 3 (300).
            Assert.Same(rune, GameManager.instance.runeManager.GetRuneData(rune.uid));
            Assert.Equal(1002, rune.runeId);
            Assert.Equal(2, rune.runeTmp.level);
            Assert.Equal(120, rune.runeExp);
            Assert.Empty(RuneUpgradePage.runesSelected);
        }
    }

    [Fact]
    public void SellRune()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("runes5", "secret");
            RuneStorePage store = StorePage();
            Data.RuneData sold = Draw(store);
            // After the first draw the shop type has moved on, so this second rune comes from shop
            // 1.
            Data.RuneData kept = Draw(store);
            int money = GameManager.instance.playerManager.money;

            // RuneSalePage.SellSelected with one rune checked.
            SMRuneSell reply = Assert.IsType<SMRuneSell>(host.Send(new CMRuneSell(new int[] { sold.uid })).message);

            Assert.Equal(0, reply.errCode);
            // Selling adds exactly the sold rune's sellPrice, and only the kept rune is left in
            // the bag.
            Assert.Equal(money + sold.runeTmp.sellPrice, GameManager.instance.playerManager.money);
            Assert.Null(GameManager.instance.runeManager.GetRuneData(sold.uid));
            Assert.Same(kept, Assert.Single(GlobalInfo.runesData));
        }
    }

    [Fact]
    public void SellUnownedRuneFails()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("runes6", "secret");
            Data.RuneData rune = Draw(StorePage());
            int money = GameManager.instance.playerManager.money;

            // The second uid is one the player does not own. The whole request is refused, so even
            // the owned rune is not sold and the money is unchanged.
            SMRuneSell reply = Assert.IsType<SMRuneSell>(host.Send(new CMRuneSell(new int[] { rune.uid, rune.uid + 1000 })).message);

            Assert.NotEqual(0, reply.errCode);
            Assert.Equal(money, GameManager.instance.playerManager.money);
            Assert.Same(rune, Assert.Single(GlobalInfo.runesData));
        }
    }

    [Fact]
    public void CombineRuneFragments()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("runes7", "secret");
            PersistentData.PlayerData player = GameManager.instance.playerManager.playerData;
            int fragments = player.runeFragmentCount;
            int money = GameManager.instance.playerManager.money;
            GameObject go = PageObject("runeFragmentPage");
            RuneFragmentPage page = go.AddComponent<RuneFragmentPage>();
            go.SetActive(true);
            // Its rows (ShowPageInfo's GetData); a RuneFragmentItem's combine button.
            page.SendMessage("GetData");
            Data.RuneTmp runeTmp = DAO.RuneTable.GetRuneTmp(1001);
            // The combine button's handler is called directly with rune template 1001.
            page.OnCombineBtn(runeTmp);
            Assert.True(Engine.RunUntil(() => GameManager.instance.runeManager.GetRuneCount() == 1, 60), "no reply");

            Assert.Equal(1001, GlobalInfo.runesData[0].runeId);
            Assert.Equal(fragments - runeTmp.flagmentCount, player.runeFragmentCount);
            Assert.Equal(money - GameServer.StandInServer.RuneCombineMoney, GameManager.instance.playerManager.money);
        }
    }
}
