// The host's part for the tests, through the start's own (example/Host.cs): a fresh engine, a data folder of the
// test's own, the server stand-in on free ports of 127.0.0.1, GameStart in the first scene, and each scene's objects
// as the scene holds them. A test makes one (using), and is then in the login scene.
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using GameNetwork;
using Xunit;

// The engine is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameHost : IDisposable
{
    public readonly GameServer.StandInServer server;
    readonly string _dataFolder;

    class Receiver : MonoBehaviour
    {
        public EventReceiver received;

        void OnReceive(EventReceiver param)
        {
            received = param;
        }
    }

    public GameHost()
    {
        // The test's thread holds a pool thread while it runs frames; on a small machine the client's socket callbacks
        // would wait for the pool to grow (up to a second), past the client's own time-out counted in frames.
        ThreadPool.SetMinThreads(16, 16);
        Engine.Reset();
        _dataFolder = Directory.CreateTempSubdirectory("game-tests-").FullName;
        // Ports of 0 let the server take free ones, so tests never clash over fixed ports.
        server = new GameServer.StandInServer(AppContext.BaseDirectory + "GameData/assets/dolDB.db", 0, 0, 12);
        server.Start();
        Assert.True(Host.Start(server, _dataFolder), "login scene not loaded");
    }

    public void Dispose()
    {
        Engine.Reset();
        server.Dispose();
        // Recursive, so whatever the client wrote into the test's data folder goes with it.
        Directory.Delete(_dataFolder, true);
    }

    // A page object under GameGUI, inactive as GameGUI.LoadPage leaves a page made from its prefab.
    public static GameObject PageObject(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.parent = GameGUI.instance.transform;
        return go;
    }

    // A new GameGUI as its prefab holds it: the bars and the shared scroll panel that Awake binds for the list pages.
    public static GameObject ListGUI()
    {
        GameObject root = new GameObject("gameGUI");
        // Kept inactive until every child exists, so GameGUI's Awake, run by SetActive(true),
        // finds all of them.
        root.SetActive(false);
        Host.Widget<UIButtonMessage>(root, "leftBtn");
        Host.Widget<UISprite>(Host.Widget<UIButtonMessage>(root, "rightBtn").gameObject, "rightBtnSprite");
        Host.Widget<UISprite>(root, "titleIcon");
        foreach (string name in new[] { "bkFrame", "bottomGUI", "itemTop", "itemsBk" }) Child(root, name);
        Child(root, "itemBottom").transform.localPosition = new Vector3(0, -600, 0);
        foreach (string name in new[] { "countInfoLabel", "countLabel", "pageLabel", "noItemInstruLabel" }) Host.Widget<UILabel>(root, name);
        foreach (string name in new[] { "leftArrowSprite", "rightArrowSprite" }) Host.Widget<UISprite>(root, name);
        foreach (string name in new[] { "uiPanel", "pagesLabelPanel" }) Host.Widget<UIPanel>(root, name);
        Host.Widget<UIScrollBar>(root, "scrollBar");
        Animation moves = Host.Widget<Animation>(root, "mountPt");
        // Empty clips: only the names need to exist on mountPt's Animation.
        foreach (string clip in new[] { "itemsMoveIn", "itemsMoveOut2Left", "itemsMoveOut2Right" }) moves.AddClip(new AnimationClip(), clip);
        root.AddComponent<GameGUI>();
        root.SetActive(true);
        return root;
    }

    // The list page's row template, which its Awake would take from Resources.
    public static void SetItemTemplate(ScrollPage page, GameObject row)
    {
        typeof(ScrollPage).GetField("itemPrefab", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(page, row);
    }

    // The lsTemplate headIcon prefab's widgets.
    public static HeadIcon Head(GameObject parent, string name)
    {
        HeadIcon head = Host.Widget<HeadIcon>(parent, name);
        head.uvIcon = Host.Widget<UITexture>(head.gameObject, "uvIcon");
        head.frameIcon = Host.Widget<UISprite>(head.gameObject, "frameIcon");
        return head;
    }

    // A list page's row template (PageItems/<name>), inactive as a prefab, and the head icon HeroHeadItem.Init makes
    // on it (its Resources template).
    public static GameObject RowTemplate(string name)
    {
        GameObject templates = new GameObject("templates");
        // Inactive, so the templates and their children stay out of the frames like a prefab
        // would.
        templates.SetActive(false);
        GameObject icon = Head(templates, "headIcon").gameObject;
        // headIcon2 is static: every row's head icon comes from this one template.
        typeof(HeadIcon).GetField("headIcon2", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, icon);
        return Child(templates, name);
    }

    // The heroSelectItem row template (PageItems/heroSelectItem), with its own button message, and the highlight
    // template that Item.Awake lays over its background.
    public static GameObject HeroSelectRow()
    {
        GameObject row = RowTemplate("heroSelectItem");
        // Item.highLight is static and set before any row exists, so each row's Awake finds it.
        Item.highLight = Host.Widget<UITexture>(row.transform.parent.gameObject, "highLight").gameObject;
        row.AddComponent<UIButtonMessage>();
        HeroSelectItem item = row.AddComponent<HeroSelectItem>();
        item.bkGnd = Host.Widget<UISprite>(row, "bkGnd");
        item.jobSprite = Host.Widget<UISprite>(row, "jobSprite");
        item.check = Host.Widget<UIToggle>(row, "check");
        item.label = Host.Widget<UILabel>(row, "label");
        item.atkLabel = Host.Widget<UILabel>(row, "atkLabel");
        item.defLabel = Host.Widget<UILabel>(row, "defLabel");
        item.hpLabel = Host.Widget<UILabel>(row, "hpLabel");
        item.governingLabel = Host.Widget<UILabel>(row, "governingLabel");
        return row;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    // As LevelPage.OnItemClicked leaves it with no fight friend.
    public static void SelectLevel(int levelId)
    {
        LevelPage.selectedLevel = DAO.LevelTable.GetLevelData(levelId);
        LevelPage.eventId = 0;
        // A friendId of -1 with no friendInfo means no fight friend, as StartFight then sends it.
        FightFriendsPage.friendId = -1;
        FightFriendsPage.friendInfo = null;
    }

    // The team in the camp's places, as BattleManager sends it.
    public static CMEmbattle Embattle()
    {
        return new CMEmbattle()
        {
            cardIndex1 = GlobalInfo.cardIndices[0],
            cardIndex2 = GlobalInfo.cardIndices[1],
            cardIndex3 = GlobalInfo.cardIndices[2],
            cardIndex4 = GlobalInfo.cardIndices[3],
            cardIndex5 = GlobalInfo.cardIndices[4]
        };
    }

    // BattleManager.AskForFightData's first wave, with the level and friend LevelPage / EventLevelPage and
    // FightFriendsPage left.
    public SMStartFight StartFight()
    {
        return Assert.IsType<SMStartFight>(Send(new CMStartFight()
        {
            embattle = Embattle(),
            formationId = GameManager.instance.GetPlayerData().formation,
            friendId = FightFriendsPage.friendId,
            levelId = LevelPage.selectedLevel.levelId,
            eventId = LevelPage.eventId
        }).message);
    }

    // Calls send with a receiver on a test object (kept across scene loads) and runs frames until it is called.
    public EventReceiver Wait(Action<EventReceiver> send)
    {
        GameObject go = new GameObject("receiver");
        // Kept across scene loads, so a reply that arrives after a scene change still finds its
        // receiver.
        UnityEngine.Object.DontDestroyOnLoad(go);
        Receiver receiver = go.AddComponent<Receiver>();
        send(new EventReceiver(go, "OnReceive"));
        Assert.True(Engine.RunUntil(() => receiver.received != null, 60), "no reply");
        UnityEngine.Object.Destroy(go);
        return receiver.received;
    }

    // Sends a game server CM as the pages do and returns the receiver of its reply.
    public EventReceiver Send(TCPMessage msg)
    {
        return Wait(r => GameNetwork.Server.instance.Send(msg, r));
    }

    // As Send, once the client has no request out: a page may have sent one without a receiver (as NEWER does).
    public EventReceiver SendWhenIdle(TCPMessage msg)
    {
        return Wait(r =>
        {
            bool sent = false;
            // Send with false is tried each frame until it takes the message; once sent is true,
            // || stops it from going out a second time.
            Assert.True(Engine.RunUntil(() => sent || (sent = GameNetwork.Server.instance.Send(msg, r, false)), 60), "client busy");
        });
    }

    public EventReceiver Login(string id, string password)
    {
        return Wait(r => GameManager.instance.Login(id, password, r));
    }

    // Logs out as OtherPage.ToLoginPage does (LoadMainScene's own CMExitGame is not sent while this one is out) and
    // returns in the login scene once the game server answered.
    public void Logout()
    {
        Wait(r =>
        {
            GameNetwork.Server.instance.LogoutFromGameServer(r);
            // Called right after, as ToLoginPage does, so this request is the one out when
            // LoadMainScene runs.
            GameManager.LoadMainScene();
        });
        Assert.True(Engine.RunUntil(() => Application.loadedLevelName == Host.LoginScene, 10), "login scene not loaded");
        // The first reply can come while LogoutFromGameServer still runs (loopback is fast); LoadMainScene's CMExitGame
        // then goes out too, and its reply would reach the next login's receiver: wait until it came.
        WaitIdle();
    }

    // Runs frames until the client has no request out: one sent meanwhile would wait for a retry that nothing sends.
    public static void WaitIdle()
    {
        // _requesting is the client's flag for a request still waiting on its reply.
        System.Reflection.FieldInfo requesting = typeof(GameNetwork.Server).GetField("_requesting", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        Assert.True(Engine.RunUntil(() => !(bool)requesting.GetValue(GameNetwork.Server.instance), 10), "client busy");
    }

    // Logs in and enters the game server through GameManager, as the login scripts do; a new player names the
    // character (its id) in the "createCharacter" scene. Returns in "game0" with the player held by GameManager.
    public PersistentData.PlayerData LoginAndEnter(string id, string password)
    {
        Login(id, password);
        Assert.True(GameManager.instance.isLogined, "login failed");
        // The first server in the client's list is always the one entered.
        EventReceiver enter = Wait(r => GameManager.instance.EnterGame(GameNetwork.Server.instance.servers[0].serverId, r));
        SMEnterGame message = Assert.IsType<SMEnterGame>(enter.message);
        if (message.isNewPlayer)
        {
            Application.LoadLevel("createCharacter");
            // Both branches end in the wait for game0 below, which does the asserting.
            Engine.RunUntil(() => Application.loadedLevelName == "createCharacter", 10);
            Host.createUI.nameInput.text = id;
            Host.createUI.SendMessage("OnCreateClick");
        }
        else
        {
            Application.LoadLevel("game0");
        }
        Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "game0", 60), "game0 not loaded");
        // One frame more, so game0's objects have run before the player is read.
        Engine.Step();
        return GameManager.instance.GetPlayerData();
    }
}
