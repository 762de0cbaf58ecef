using UnityEngine;
using Xunit;
using static GameHost;

// The page router and the network error path of the pages.
public class UiTests
{
    // A page as LoadPage leaves one made from its prefab: under GameGUI, inactive, with its named children.
    static T PageUnder<T>(GameObject gui, string name, params string[] children) where T : Page
    {
        GameObject go = Child(gui, name);
        foreach (string child in children)
        {
            Child(go, child);
        }
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    [Fact]
    public void ToPageHidesTheCurrentPageAndShowsTheAskedOne()
    {
        using (new GameHost())
        {
            // GameGUI with the bar widgets its Awake binds, and two pages.
            GameObject root = new GameObject("gameGUI");
            root.SetActive(false);
            Child(root, "leftBtn").AddComponent<UIButtonMessage>();
            GameObject rightBtn = Child(root, "rightBtn");
            rightBtn.AddComponent<UIButtonMessage>();
            Child(rightBtn, "rightBtnSprite").AddComponent<UISprite>();
            Child(root, "titleIcon").AddComponent<UISprite>();
            Child(root, "bkFrame");
            StrengthenPage strengthen = PageUnder<StrengthenPage>(root, "strengthenPage", "OperateFlag", "chouqianghuashi", "wujiangqianghua", "wujianghuilu", "wujiangtupo", "newIconTuPo");
            RunePage rune = PageUnder<RunePage>(root, "runePage", "chouqufuwen", "fuwenbeibao", "zhuangbeifuwen", "fuwensuipian");
            GameGUI gui = root.AddComponent<GameGUI>();
            root.SetActive(true);
            Engine.Step();

            root.SendMessage("ToStrengthenPage");
            Assert.True(Engine.RunUntil(() => gui.currPage == strengthen && strengthen.gameObject.activeSelf, 5));
            // RunePage.ShowPageInfo forgets the rune upgrade selection.
            RuneUpgradePage.runeBeUpgraded = new Data.RuneData();
            RuneUpgradePage.runesSelected.Add(RuneUpgradePage.runeBeUpgraded);

            root.SendMessage("ToRunePage");
            Assert.True(Engine.RunUntil(() => rune.gameObject.activeSelf, 5));

            Assert.False(strengthen.gameObject.activeSelf);
            Assert.Same(rune, gui.currPage);
            Assert.Null(RuneUpgradePage.runeBeUpgraded);
            Assert.Empty(RuneUpgradePage.runesSelected);
            Assert.Equal("title_fuwen", gui.titleIcon.spriteName);
        }
    }

    [Fact]
    public void NetworkErrorShowsTheMessageDialog()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("erin", "secret");
            GameObject page = Child(GameGUI.instance.gameObject, "goldDrawPage");
            GoldDrawPage goldDraw = page.AddComponent<GoldDrawPage>();
            goldDraw.label2 = Child(page, "label2").AddComponent<UILabel>();
            goldDraw.label3 = Child(page, "label3").AddComponent<UILabel>();
            int gold = GameManager.instance.playerManager.gold;
            int heroes = GameManager.instance.GetHeroesInfo().Length;
            host.server.Stop();

            // The draw button: CMGoldCardDraw cannot reach the game server.
            page.SendMessage("OnDraw1Click");
            Assert.True(Engine.RunUntil(() => GameGUI.instance.GetComponentsInChildren<MessageDialog>().Length > 0, 30));

            Assert.Equal(StringResource.MSG_COMMUNICATION_ERROR, GameGUI.instance.GetComponentsInChildren<MessageDialog>()[0].text);
            // CheckMessage returned false: OnResponseMessage stopped before the draw's labels and items.
            Assert.Equal("", goldDraw.label2.text);
            Assert.Equal(gold, GameManager.instance.playerManager.gold);
            Assert.Equal(heroes, GameManager.instance.GetHeroesInfo().Length);
        }
    }
}
