using System;
using GameNetwork;
using LordeVia.SDK;
using UnityEngine;
using Xunit;
using static Host;

// Issue 15: mall, recharge, newcomer guide, system settings, account sign-up.
public class MallTests
{
    // A page component under GameGUI, as its prefab would be, with its inspector fields set before it wakes.
    static T AddPage<T>(Action<T> set) where T : Page
    {
        GameObject go = new GameObject(typeof(T).Name);
        // Inactive until set runs, so Awake sees the fields.
        go.SetActive(false);
        // Under GameGUI, where DialogShows and the pages' dialogs are found.
        go.transform.parent = GameGUI.instance.transform;
        T page = go.AddComponent<T>();
        if (set != null)
        {
            set(page);
        }
        go.SetActive(true);
        return page;
    }

    static bool DialogShows(string text)
    {
        // An exact match of the whole text.
        return Array.Exists(GameGUI.instance.GetComponentsInChildren<MessageDialog>(), d => d.text == text);
    }

    [Fact]
    public void BuyingMoneySpendsGoldAndAddsMoney()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("buyer", "secret");
            PlayerManager player = GameManager.instance.playerManager;
            int gold = player.gold;
            int money = player.money;
            GameObject dialogPrefab = new GameObject("buyMoneyPage");
            dialogPrefab.SetActive(false);
            dialogPrefab.AddComponent<QuestionDialog2>();
            MallPage mall = AddPage<MallPage>(p => p.buyMoneyPagePrefab = dialogPrefab);

            // The mall item: CMBuyMoneyState, then the dialog; continuing sends CMBuyMoney.
            mall.SendMessage("ToBuyMoneyPage");
            // The dialog appears only after CMBuyMoneyState is answered.
            Assert.True(Engine.RunUntil(() => mall.GetComponentsInChildren<QuestionDialog2>().Length > 0, 60), "no dialog");
            mall.GetComponentsInChildren<QuestionDialog2>()[0].SendMessage("OnContinueClick");
            Assert.True(Engine.RunUntil(() => player.money != money, 60), "no money");

            // The server's fixed price and amount per buy.
            Assert.Equal(gold - GameServer.StandInServer.MoneyGold, player.gold);
            Assert.Equal(money + GameServer.StandInServer.MoneyPerBuy, player.money);
        }
    }

    // A button's own script (not in these sources) as far as the pages use it: EnableBtn / DisableBtn.
    class Btn : MonoBehaviour
    {
        /// <summary>
        /// Enabled from the start, as a button would be.
        /// </summary>
        public bool on = true;

        void EnableBtn()
        {
            on = true;
        }

        void DisableBtn()
        {
            on = false;
        }
    }

    [Fact]
    public void RefusedDrawLeavesTheDrawAndCloseButtonsEnabled()
    {
        using (GameHost host = new GameHost())
        {
            // A level 2 player at the guide's draw step, whose guide card was taken already (an earlier session).
            host.LoginAndEnter("drawer", "secret");
            // The server's account changes, and the second LoginAndEnter brings its guide step to
            // the client.
            host.server.ChangeAccount(GameNetwork.Server.instance.accountId, a => { a.level = 2; a.guideStep = NEWER.LEVEL2_DRAWCARD; a.guideCardTaken = true; });
            host.LoginAndEnter("drawer", "secret");
            GameGUI.instance.guideArrowTrans = GameHost.Child(GameGUI.instance.gameObject, "guideArrow").transform;
            // GoldDrawPlayPage as its prefab holds it: the named children its Awake binds.
            GameObject go = GameHost.PageObject("goldDrawPlayPage");
            go.AddComponent<Animation>().AddClip(new AnimationClip(), "goldDrawPlayPageAppear");
            GoldDrawPlayPage page = go.AddComponent<GoldDrawPlayPage>();
            Animation scaler = Widget<Animation>(go, "scaler");
            scaler.AddClip(new AnimationClip(), "scalerLabelAnim");
            page.scalerLabel = Widget<UILabel>(scaler.gameObject, "scalerLabel");
            Widget<Animation>(go, "door").AddClip(new AnimationClip(), "drawPageDoorOpen");
            Hero_Dock dock = Widget<Hero_Dock>(go, "hero_dock");
            dock.fullImg = Widget<UITexture>(dock.gameObject, "fullImg");
            foreach (string name in new[] { "crystalCountLabel", "crystalCostLabel", "instruLabel" }) Widget<UILabel>(go, name);
            Btn draw = Widget<Btn>(go, "drawBtn");
            Btn close = Widget<Btn>(go, "closeBtn");
            go.SetActive(true);
            // ShowPageInfo's CMGoldCardDrawState.
            page.SendMessage("OnStateResponse", host.Send(new CMGoldCardDrawState()));

            // The guide's draw (CMNewerGuideDrawCard) is refused.
            GameHost.WaitIdle();
            page.SendMessage("OnDrawClick");
            // The click disables the button at once. The refusal must enable it again.
            Assert.False(draw.on);
            Assert.True(Engine.RunUntil(() => draw.on && close.on, 10), "guide draw: buttons left disabled");

            // Past the guide, with the gold spent meanwhile: CMGoldCardDraw is refused.
            GameHost.WaitIdle();
            // The client is past the guide, so the click sends CMGoldCardDraw rather than the
            // guide's draw.
            NEWER.InitGuideStep(NEWER.LEVEL5_NEW_FORMATION);
            // Gold is taken on the server only. The client still shows its gold and sends the
            // request, which is refused.
            host.server.ChangeAccount(GameNetwork.Server.instance.accountId, a => a.gold = 0);
            page.SendMessage("OnDrawClick");
            Assert.False(draw.on);
            Assert.True(Engine.RunUntil(() => draw.on && close.on, 10), "draw: buttons left disabled");
        }
    }

    [Fact]
    public void RechargeLeavesGoldUnchanged()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("payer", "secret");
            int gold = GameManager.instance.playerManager.gold;
            RechargePage page = AddPage<RechargePage>(null);
            SMAppleRechargeList products = Assert.IsType<SMAppleRechargeList>(host.Send(new CMAppleRechargeList()).message);
            GameObject row = new GameObject("rechargeItem");
            row.SetActive(false);
            RechargeItem item = row.AddComponent<RechargeItem>();
            item.label = Widget<UILabel>(row, "label");
            item.priceLabel = Widget<UILabel>(row, "priceLabel");
            item.extraLabel = Widget<UILabel>(row, "extraLabel");
            item.data = products.list[0];

            // The SDK answers unpaid: nothing goes to the server (else the next request would find the client busy).
            page.SendMessage("OnItemClick", row);
            // Only this test's own call makes the SDK say paid: the game server still answers unpaid.
            GameSdk.Instance.purchaseCompletes = true;
            try
            {
                page.SendMessage("OnItemClick", row);
                Assert.True(Engine.RunUntil(() => DialogShows(StringResource.MSG_RECHARGE_FAIL), 60), "no answer");
            }
            finally
            {
                // Reset even when the wait fails, so later tests see the SDK unpaid.
                GameSdk.Instance.purchaseCompletes = false;
            }

            Assert.Equal(gold, GameManager.instance.playerManager.gold);
        }
    }

    [Fact]
    public void NewerGuideUpdateIsKeptAndReadBack()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("newbie", "secret");
            Assert.Equal(NEWER.LEVEL1_FUBEN, NEWER.guideStep);

            // The pages' hook: CMNewerGuideUpdate; the server answers CMNewerGuideState with the kept step.
            NEWER.ToNextStep();
            // Sent once the client is idle, after the update has gone out.
            SMNewerGuideState state = Assert.IsType<SMNewerGuideState>(host.SendWhenIdle(new CMNewerGuideState()).message);
            Assert.Equal(NEWER.LEVEL2_UPGRADE, state.step);

            // And brings it with the next entry.
            host.Logout();
            // The client step is reset, so the step after the login can only come from the server.
            NEWER.InitGuideStep(NEWER.LEVEL1_FUBEN);
            host.LoginAndEnter("newbie", "secret");
            Assert.Equal(NEWER.LEVEL2_UPGRADE, NEWER.guideStep);
        }
    }

    // OtherPage with its system setting panel, as its prefab holds them.
    static OtherPage NewOtherPage()
    {
        GameObject go = new GameObject("otherPage");
        go.SetActive(false);
        OtherPage page = go.AddComponent<OtherPage>();
        // Four item entries, as the prefab holds.
        page.itemInfoes = new OtherPage.ItemInfo[] { new OtherPage.ItemInfo(), new OtherPage.ItemInfo(), new OtherPage.ItemInfo(), new OtherPage.ItemInfo() };
        GameObject panel = Widget<SystemSettingPanel>(go, "settingPanel").gameObject;
        Widget<UISlider>(panel, "soundSlider");
        Widget<UIToggle>(panel, "animOffChecker");
        go.SetActive(true);
        return page;
    }

    [Fact]
    public void SettingsAreWrittenAndReadBack()
    {
        using (new GameHost())
        {
            OtherPage page = NewOtherPage();
            page.SendMessage("ToSystemSettingPage");
            SystemSettingPanel panel = page.GetComponentsInChildren<SystemSettingPanel>()[0];
            // The slider and the toggle notify the panel as their inspector wiring does; closing writes the file.
            panel.GetComponentsInChildren<UISlider>()[0].sliderValue = 0.25f;
            panel.SendMessage("OnSliderChange", 0.25f);
            panel.GetComponentsInChildren<UIToggle>()[0].isChecked = true;
            panel.SendMessage("OnAnimActivate", true);
            panel.SendMessage("OnCloseBtn");
            // The slider value is applied to the audio volume.
            Assert.Equal(0.25f, AudioListener.volume);

            // A new settings panel reads them back.
            UnityEngine.Object.Destroy(page.gameObject);
            Engine.Step();
            // Cleared, so the true value read below comes from the saved settings.
            FightingPage.animShutDown = false;
            page = NewOtherPage();
            page.SendMessage("ToSystemSettingPage");
            panel = page.GetComponentsInChildren<SystemSettingPanel>()[0];

            Assert.Equal(0.25f, panel.GetComponentsInChildren<UISlider>()[0].sliderValue);
            Assert.True(panel.GetComponentsInChildren<UIToggle>()[0].isChecked);
            Assert.True(FightingPage.animShutDown);
            // Reset for other tests, as this flag is static.
            FightingPage.animShutDown = false;

            // An OtherPage whose settings are never opened is destroyed (a log-out): what was saved stays.
            UnityEngine.Object.Destroy(page.gameObject);
            Engine.Step();
            // Opened and destroyed without its settings shown: the saved values must not be
            // overwritten.
            UnityEngine.Object.Destroy(NewOtherPage().gameObject);
            Engine.Step();
            page = NewOtherPage();
            page.SendMessage("ToSystemSettingPage");
            Assert.Equal(0.25f, page.GetComponentsInChildren<UISlider>()[0].sliderValue);
            Assert.True(page.GetComponentsInChildren<UIToggle>()[0].isChecked);
            // Reset for other tests, as this flag is static.
            FightingPage.animShutDown = false;
        }
    }

    [Fact]
    public void SignUpMakesAnAccountThatLogsIn()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("guest", "secret");
            SigninPage page = AddPage<SigninPage>(p =>
            {
                p.idInput = Widget<UIInput>(p.gameObject, "idInput");
                p.passwordInput = Widget<UIInput>(p.gameObject, "passwordInput");
            });
            page.idInput.text = "carol";
            page.passwordInput.text = "pw1";
            page.SendMessage("OnSigninClick");
            Assert.True(Engine.RunUntil(() => DialogShows(StringResource.LOGIN.MSG_SIGNIN_OK), 60), "not signed up");
            host.Logout();

            // The account is there with its password: another one does not log in, its own does.
            host.Login("carol", "other");
            Assert.False(GameManager.instance.isLogined);
            Assert.Equal("carol", host.LoginAndEnter("carol", "pw1").playerName);
        }
    }

    [Fact]
    public void RuneBagBelowNeedLevelIsRefused()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("low", "secret");
            PlayerManager player = GameManager.instance.playerManager;
            // The player's level is below the rune bag's need, which the refusal depends on.
            Assert.True(player.playerData.level < GameConfig.BUY_RUNEBAG_NEED_LEVEL);
            int gold = player.gold;
            int runeBag = player.playerData.runeCount;
            GameObject panelPrefab = new GameObject("buyRuneBagPage");
            panelPrefab.SetActive(false);
            panelPrefab.AddComponent<BuyBagPage>().runeBag = true;
            MallPage mall = AddPage<MallPage>(p => p.buyRuneBagPagePrefab = panelPrefab);
            Engine.Step();

            // The mall item opens the panel; buy, confirm: CMBuyRuneBag, which the server refuses.
            mall.SendMessage("ToBuyRuneBagPage");
            mall.GetComponentsInChildren<BuyBagPage>()[0].SendMessage("OnBuyClick");
            // The confirm dialog opens under GameGUI, not under the mall page.
            GameGUI.instance.GetComponentsInChildren<QuestionDialog2>()[0].SendMessage("OnContinueClick");
            Assert.True(Engine.RunUntil(() => DialogShows(string.Format(StringResource.OPEN_AT_LEVEL, GameConfig.BUY_RUNEBAG_NEED_LEVEL)), 60), "not refused");

            Assert.Equal(gold, player.gold);
            // A refusal leaves both gold and rune bag size unchanged.
            Assert.Equal(runeBag, player.playerData.runeCount);
        }
    }
}
