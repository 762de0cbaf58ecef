// The host's part for the tests, as example/Program.cs does it for the start: a fresh engine, a data folder of the
// test's own, the server stand-in on free ports of 127.0.0.1, GameStart in the first scene, and each scene's objects
// as the scene holds them. A test makes one (using), and is then in the login scene.
using System;
using System.IO;
using UnityEngine;
using GameNetwork;
using Xunit;

// The engine is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameHost : IDisposable
{
    // The login scene: LoadScene in "entryMovie" names it, and GameManager.LoadMainScene goes back to the scene it logged in from.
    public const string LoginScene = "login";

    public readonly GameServer.StandInServer server;
    public GameLoginUI loginUI;
    public CreateCharacterUI createUI;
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
        Engine.Reset();
        _dataFolder = Directory.CreateTempSubdirectory("game-tests-").FullName;
        Application.dataPath = AppContext.BaseDirectory + "GameData";
        Application.persistentDataPath = _dataFolder;
        server = new GameServer.StandInServer(AppContext.BaseDirectory + "GameData/assets/dolDB.db", 0, 0, 12);
        server.Start();
        LordeVia.Common.ServerPath.ServerIp = "127.0.0.1";
        Engine.SceneLoadRequested += BuildScene;

        GameObject start = new GameObject("GameStart");
        start.SetActive(false);
        start.AddComponent<GameStart>().server = GameStart.SERVER.OTHER;
        start.SetActive(true);
        Engine.Step();
        // GameStart.Start set the login port to its fixed 2106: the stand-in's is a free one.
        GameNetwork.Server.loginServerPort = server.LoginPort;
        Assert.True(Engine.RunUntil(() => Application.loadedLevelName == LoginScene, 10), "login scene not loaded");
    }

    public void Dispose()
    {
        Engine.Reset();
        server.Dispose();
        Directory.Delete(_dataFolder, true);
    }

    // A scene's objects as the scene holds them, with their inspector fields set before they wake.
    void BuildScene(string scene)
    {
        GameObject go = new GameObject(scene);
        go.SetActive(false);
        switch (scene)
        {
            case "entryMovie":
                go.AddComponent<LoadScene>().sceneName = LoginScene;
                break;
            case LoginScene:
                loginUI = go.AddComponent<GameLoginUI>();
                loginUI.idInput = Widget<UIInput>(go, "idInput");
                loginUI.passwordInput = Widget<UIInput>(go, "passwordInput");
                loginUI.label = Widget<UILabel>(go, "label");
                loginUI.enterButton = new GameObject("enterButton");
                loginUI.enterButton.transform.parent = go.transform;
                break;
            case "createCharacter":
                createUI = go.AddComponent<CreateCharacterUI>();
                createUI.nameInput = Widget<UIInput>(go, "nameInput");
                createUI.selectedType = Widget<CreateCharAnimUtil>(go, "str");
                createUI.selectedType.type = "str";
                break;
            case "game0":
                go.AddComponent<GameGUI>();
                go.AddComponent<OtherGUI>();
                go.AddComponent<FriendGUI>();
                break;
        }
        go.SetActive(true);
    }

    // A widget on a new child object, as a prefab holds it.
    public static T Widget<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go.AddComponent<T>();
    }

    // A page object under GameGUI, inactive as GameGUI.LoadPage leaves a page made from its prefab.
    public static GameObject PageObject(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.parent = GameGUI.instance.transform;
        return go;
    }

    // Calls send with a receiver on a test object (kept across scene loads) and runs frames until it is called.
    EventReceiver Wait(Action<EventReceiver> send)
    {
        GameObject go = new GameObject("receiver");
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
            GameManager.LoadMainScene();
        });
        Assert.True(Engine.RunUntil(() => Application.loadedLevelName == LoginScene, 10), "login scene not loaded");
        // The first reply can come while LogoutFromGameServer still runs (loopback is fast); LoadMainScene's CMExitGame
        // then goes out too, and its reply would reach the next login's receiver: wait until it came.
        System.Reflection.FieldInfo requesting = typeof(GameNetwork.Server).GetField("_requesting", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        Assert.True(Engine.RunUntil(() => !(bool)requesting.GetValue(GameNetwork.Server.instance), 10), "exit not answered");
    }

    // Logs in and enters the game server through GameManager, as the login scripts do; a new player names the
    // character (its id) in the "createCharacter" scene. Returns in "game0" with the player held by GameManager.
    public PersistentData.PlayerData LoginAndEnter(string id, string password)
    {
        Login(id, password);
        Assert.True(GameManager.instance.isLogined, "login failed");
        EventReceiver enter = Wait(r => GameManager.instance.EnterGame(GameNetwork.Server.instance.servers[0].serverId, r));
        SMEnterGame message = Assert.IsType<SMEnterGame>(enter.message);
        if (message.isNewPlayer)
        {
            Application.LoadLevel("createCharacter");
            Engine.RunUntil(() => Application.loadedLevelName == "createCharacter", 10);
            createUI.nameInput.text = id;
            createUI.SendMessage("OnCreateClick");
        }
        else
        {
            Application.LoadLevel("game0");
        }
        Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "game0", 60), "game0 not loaded");
        Engine.Step();
        return GameManager.instance.GetPlayerData();
    }
}
