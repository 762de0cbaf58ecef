using System;
using UnityEngine;
using GameNetwork;
using Xunit;
using static GameHost;
using static Host;

// The page router, the network error path of the pages, the main page and the shared widgets.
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
        // Added while inactive, so the page's Awake runs only when the router first shows it.
        return go.AddComponent<T>();
    }

    [Fact]
    public void ToPageHidesTheCurrentPageAndShowsTheAskedOne()
    {
        using (new GameHost())
        {
            // GameGUI with the bar widgets its Awake binds, and two pages.
            GameObject root = new GameObject("gameGUI");
            // Kept inactive so GameGUI's Awake waits until every child it binds is in place, which
            // happens at SetActive(true) below.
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
            // Stopped before the click, so the draw request fails.
            host.server.Stop();

            // The draw button: CMGoldCardDraw cannot reach the game server.
            page.SendMessage("OnDraw1Click");
            // Up to 30 frames, because the failure may take several frames to come back.
            Assert.True(Engine.RunUntil(() => GameGUI.instance.GetComponentsInChildren<MessageDialog>().Length > 0, 30));

            Assert.Equal(StringResource.MSG_COMMUNICATION_ERROR, GameGUI.instance.GetComponentsInChildren<MessageDialog>()[0].text);
            // CheckMessage returned false: OnResponseMessage stopped before the draw's labels and items.
            Assert.Equal("", goldDraw.label2.text);
            Assert.Equal(gold, GameManager.instance.playerManager.gold);
            Assert.Equal(heroes, GameManager.instance.GetHeroesInfo().Length);
        }
    }

    // The headIcon, hero_dock and list row highlight templates the pages take from Resources.
    static void Templates()
    {
        GameObject templates = new GameObject("templates");
        // Inactive, so the templates' own components never wake.
        templates.SetActive(false);
        // The private static field is set by name. If it is renamed, GetField returns null and
        // SetValue throws.
        typeof(HeadIcon).GetField("headIcon2", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, Head(templates, "headIcon").gameObject);
        Hero_Dock dock = Widget<Hero_Dock>(templates, "hero_dock");
        dock.fullImg = Widget<UITexture>(dock.gameObject, "fullImg");
        dock.magnifierTrans = Child(dock.gameObject, "magnifier").transform;
        typeof(Hero_Dock).GetField("prefab2", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, dock.gameObject);
        Item.highLight = Widget<UITexture>(templates, "highLight").gameObject;
    }

    // MainPage as its prefab holds it (the named children its Awake binds), woken under a GameGUI with its bars.
    static MainPage WakeMainPage()
    {
        Templates();
        GameObject gui = ListGUI();
        GameGUI.instance.guideArrowTrans = Child(gui, "guideArrow").transform;
        GameGUI.topGUI = Child(gui, "topGUI");
        new GameObject("camera").AddComponent<Camera>();
        GameObject go = PageObject("mainPage");
        foreach (string name in new[] { "Disc1", "Disc2", "rotatingCenter", "leader_pos", "leadHero", "auxHero0", "auxHero1", "auxHero2" }) Child(go, name);
        foreach (string name in new[] { "zhandouliLabel", "tongshuailiLabel", "randBonusInstruLabel" }) Widget<UILabel>(go, name);
        foreach (string name in new[] { "lionHeadEyeAndMouthGloom", "lionHeadBkGloom" }) Widget<UISprite>(go, name);
        foreach (string name in new[] { "p0", "p1", "p2", "p3" }) Widget<ParticleSystem>(go, name);
        // The clips are empty; only the names the page plays count.
        foreach (string name in new[] { "addSprite0", "addSprite1", "addSprite2" }) Widget<Animation>(go, name).AddClip(new AnimationClip(), "addSprite");
        foreach (string name in new[] { "heroBtn", "upgradeBtn", "strengthenBtn", "wujiangluBtn", "fragsBtn", "runeBtn" }) Widget<Animation>(go, name).AddClip(new AnimationClip(), "mainPageBtnShake");
        Widget<UITexture>(go, "goldenRing1");
        Widget<UILabel>(go, "roundLabel").gameObject.AddComponent<Animation>();
        Widget<UIButtonScale>(go, "lionHead").gameObject.AddComponent<Animation>();
        // Awake binds the children by name, so all of them must exist before it runs.
        MainPage page = go.AddComponent<MainPage>();
        go.SetActive(true);
        // No guide step of the player's level.
        NEWER.InitGuideStep(NEWER.LEVEL5_NEW_FORMATION);
        return page;
    }

    [Fact]
    public void MainPageShowsALeaderChosenAfterItWokeAndItsIconsChooseTheirPlace()
    {
        using (GameHost host = new GameHost())
        {
            // The team has no leader when the page wakes; HeroSelectPage's CMTeamLeader then makes member 1 lead.
            host.LoginAndEnter("lead", "secret");
            // The leader slot is emptied on the server, and the second login brings the changed
            // team to the client.
            host.server.ChangeAccount(GameNetwork.Server.instance.accountId, a => a.team[0] = 0);
            host.LoginAndEnter("lead", "secret");
            MainPage page = WakeMainPage();
            // Sent after the page woke, so ShowPageInfo has to pick up the new leader.
            host.Send(new CMTeamLeader { leaderCardUid = GlobalInfo.myTeamArr[1].heroId });

            page.ShowPageInfo();
            Assert.True(Assert.Single(page.GetComponentsInChildren<Hero_Dock>()).gameObject.activeSelf);

            // The third icon (auxHero1's place) opens HeroSelectPage choosing members, with its hero up.
            HeroSelectPage.currSelectMode = HeroSelectPage.SelectMode.LeadHero;
            page.GetComponentsInChildren<HeadIcon>()[2].SendMessage("OnClick");
            Assert.Equal(HeroSelectPage.SelectMode.AuxHero, HeroSelectPage.currSelectMode);
            Assert.Same(GlobalInfo.myTeamArrNoNull[2], HeroSelectPage.headUpHero);
        }
    }

    [Fact]
    public void HeroChosenAsMemberStaysCheckedWhenItsRowIsShownAgain()
    {
        using (GameHost host = new GameHost())
        {
            // Gold draws: more heroes than a page holds (20); member 3 leaves the team.
            host.LoginAndEnter("pick", "secret");
            // A copy, so the original members stay known after CMTeamMember changes the team.
            HeroInfo[] team = (HeroInfo[])GlobalInfo.myTeamArr.Clone();
            host.server.ChangeAccount(GameNetwork.Server.instance.accountId, a => a.gold = 1000);
            for (int i = 0; i < 20; i++) host.Send(new CMGoldCardDraw { count = 1 });
            host.Send(new CMTeamMember(team[1].heroId, team[2].heroId, 0));
            MainPage main = WakeMainPage();
            main.ShowPageInfo();
            GameObject go = PageObject("heroSelectPage");
            HeroSelectPage page = go.AddComponent<HeroSelectPage>();
            go.SetActive(true);     // Awake: Resources.Load finds no row template
            // Awake has already run, so SetItemTemplate below is not undone when the page is shown
            // again.
            go.SetActive(false);
            SetItemTemplate(page, HeroSelectRow());

            // The main page's member icon opens the page choosing members; the row of the hero out of the team adds it.
            main.GetComponentsInChildren<HeadIcon>()[1].SendMessage("OnClick");
            // Starts empty because the wait below fills it.
            HeroSelectItem[] rows = new HeroSelectItem[0];
            Assert.True(Engine.RunUntil(() => (rows = ScrollPage.mountPt.GetComponentsInChildren<HeroSelectItem>()).Length > 0, 5), "no rows");
            // This hero left the team above, so its row starts unchecked.
            HeroSelectItem row = Array.Find(rows, r => r.heroId == team[3].heroId);
            row.SendMessage("OnClick");
            Assert.True(row.check.isChecked);

            // To the next page and on round to the first: the row is made again.
            page.CheckFlipPage(ScrollPage.FlipType.Next);
            // Wait for the row to leave first; otherwise the wait below could pass with no flip at
            // all.
            Assert.True(Engine.RunUntil(() => Array.Find(ScrollPage.mountPt.GetComponentsInChildren<HeroSelectItem>(), r => r.heroId == team[3].heroId) == null, 5), "not flipped");
            // Two Nexts come back round to the first page only while the heroes fill exactly two
            // pages, 21 to 40 of them.
            page.CheckFlipPage(ScrollPage.FlipType.Next);
            Assert.True(Engine.RunUntil(() => (row = Array.Find(ScrollPage.mountPt.GetComponentsInChildren<HeroSelectItem>(), r => r.heroId == team[3].heroId)) != null, 5), "not back");
            Assert.True(row.check.isChecked);
        }
    }

    // The finger's angle on the disc around its centre (rotatingCenter, at 0,0).
    static float _finger;

    static Vector2 Finger()
    {
        // The radius is 100. At 0 degrees the finger is at (100, 0); at 90 it is at (0, 100).
        double rad = _finger * Math.PI / 180.0;
        return new Vector2(100f * (float)Math.Cos(rad), 100f * (float)Math.Sin(rad));
    }

    // Moves the finger by the angle on the disc, then runs the frame.
    static void Turn(MainPage page, float degrees)
    {
        Vector2 from = Finger();
        _finger += degrees;
        // OnDrag gets the change of position. From 0 to 90 degrees that is (-100, 100).
        page.SendMessage("OnDrag", Finger() - from);
        Engine.Step();
    }

    [Fact]
    public void MainPageDiscGoesBackTheShortWayAndRunsOnTheFingersWay()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("disc", "secret");
            MainPage page = WakeMainPage();
            page.ShowPageInfo();
            Transform ring = Array.Find(page.GetComponentsInChildren<Transform>(), t => t.name == "Disc1");
            GameObject btn = Array.Find(page.GetComponentsInChildren<Transform>(), t => t.name == "heroBtn").gameObject;
            _finger = 0f;
            UICamera.currentTouch.pos = Finger();

            // The buttons stand at 150 degrees; turned by 185 (to 335), held, let go: back the short way, 3 a frame.
            page.SendMessage("MainPageBtnPressed", btn);
            Turn(page, 90f);
            Turn(page, 95f);
            Engine.Step();
            page.SendMessage("MainPageBtnReleased", btn);
            for (int i = 0; i < 5; i++) Engine.Step();
            Assert.InRange(ring.localEulerAngles.z, 150f, 175f);

            // Back at 150, turned the other way across 0 (to 5, then 355) and let go: it runs on that way.
            for (int i = 0; i < 60; i++) Engine.Step();
            // The touch starts again where the finger now is, at 185.
            UICamera.currentTouch.pos = Finger();
            page.SendMessage("MainPageBtnPressed", btn);
            Turn(page, -145f);
            Turn(page, -10f);
            // Read before release: the next frame must move the disc below this, on the way the
            // finger went.
            float angle = ring.localEulerAngles.z;
            page.SendMessage("MainPageBtnReleased", btn);
            Engine.Step();
            Assert.True(ring.localEulerAngles.z < angle, "ran the other way");
        }
    }

    [Fact]
    public void HeadIconWithoutInfoLeavesTheOthersShowingTheirHero()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("head", "secret");
            HeroInfo hero = GlobalInfo.myTeamArr[0];
            GameObject info = PageObject("singleHeroPage");
            Widget<UISprite>(info, "lockIcon");
            info.AddComponent<HeroInfoPage>();
            info.SetActive(true);
            Templates();
            // A list's icon shows its hero on release (HeroHeadItem); the main page's do not.
            HeadIcon icon = NGUITools.AddChild(info, HeadIcon.headIcon).GetComponent<HeadIcon>();
            icon.click2ShowInfo = true;
            icon.heroInfo = hero;
            // This second icon has no hero and must not change what the first one shows.
            NGUITools.AddChild(info, HeadIcon.headIcon).GetComponent<HeadIcon>().click2ShowInfo = false;

            icon.SendMessage("OnReleased");

            Assert.Same(hero, HeroInfoPage.instance.hero2Show);
        }
    }

    // Counts the slider's finished callbacks.
    class Finished : MonoBehaviour
    {
        public int count;

        /// <summary>
        /// Reached by name through the EventReceiver built with "OnFinished", so both names must
        /// stay the same.
        /// </summary>
        void OnFinished(EventReceiver r)
        {
            count++;
        }
    }

    [Fact]
    public void SliderTappedOnATouchDeviceFinishesOnce()
    {
        using (new GameHost())
        {
            GameObject go = new GameObject("expSlider");
            go.AddComponent<UISlider>();
            IncSliderBar bar = go.AddComponent<IncSliderBar>();
            Finished finished = go.AddComponent<Finished>();
            bar.incFinishedCallBack = new EventReceiver(go, "OnFinished");
            bar.StartEffect(0f, 0.5f, 0);
            UISlider slider = go.GetComponent<UISlider>();
            // The tap has to land mid-slide, before the slide finishes by itself.
            Assert.True(Engine.RunUntil(() => slider.sliderValue > 0f && slider.sliderValue < 0.5f, 5), "not sliding");

            // A tap: the simulated mouse button and the touch that began, in the same frame.
            Input.mouseButtonDown = true;
            Input.touches = new[] { new Touch { phase = TouchPhase.Began } };
            // The input statics are restored even if the frame throws, so later tests see no
            // pressed button.
            try
            {
                Engine.Step();
            }
            finally
            {
                Input.mouseButtonDown = false;
                Input.touches = new Touch[0];
            }

            // The mouse button and the touch come from one tap, so the callback must run once, not
            // twice.
            Assert.Equal(1, finished.count);
        }
    }
}
