using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using GameNetwork;
using GameNetwork.Login;
using Xunit;

public class StartTests
{
    [Fact]
    public void LogInAndEnter()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("alice", "secret");
            // Log out: back to the login scene, then in again as the existing player.
            host.Logout();
            // Logging out clears the player data, so the name is null until the next entry.
            Assert.Null(GameManager.instance.GetPlayerData().playerName);

            PersistentData.PlayerData player = host.LoginAndEnter("alice", "secret");

            Assert.Equal("alice", player.playerName);
            Assert.Equal(1, player.level);
            Assert.Equal(4, GameManager.instance.GetHeroesInfo().Length);
            Assert.Equal(player.firstCardId, GameManager.instance.GetTeamInfo()[0].heroDataId);
        }
    }

    [Fact]
    public void WrongPasswordFails()
    {
        using (GameHost host = new GameHost())
        {
            // The right password first makes sure the account exists, so the refusal below is for
            // the password.
            host.Login("alice", "secret");
            GameNetwork.Login.SMLoginResponse answer = Assert.IsType<GameNetwork.Login.SMLoginResponse>(host.Login("alice", "wrong").message);
            // A non-zero loginOk is a refusal.
            Assert.NotEqual(0, answer.loginOk);

            Host.loginUI.idInput.text = "alice";
            Host.loginUI.passwordInput.text = "wrong";
            Host.loginUI.SendMessage("OnLoginClick");
            // The wait's result is not asserted; the checks below tell what happened.
            Engine.RunUntil(() => Host.loginUI.label.text != "", 10);

            Assert.False(GameManager.instance.isLogined);
            Assert.Equal("Connect fail.", Host.loginUI.label.text);
            Assert.Equal(Host.LoginScene, Application.loadedLevelName);
        }
    }

    [Fact]
    public void PasswordIsNotKeptAfterLogout()
    {
        using (GameHost host = new GameHost())
        {
            host.Login("alice", "secret");
            int account = GameNetwork.Server.instance.accountId;

            // GameMenuUI's login (LoginStart, at the next start) is still the account's own.
            host.Wait(r => GameManager.instance.Login(r));
            Assert.True(GameManager.instance.isLogined);
            Assert.Equal(account, GameNetwork.Server.instance.accountId);

            // GameMenuUI's logout (OkClick) leaves no password in the preferences.
            host.Wait(r => GameNetwork.Server.instance.Logout(r));
            // The preferences are read as plain text, and the password must appear nowhere in
            // them.
            Assert.DoesNotContain("secret", File.ReadAllText(Application.persistentDataPath + "/PlayerPrefs.json"));
        }
    }

    [Fact]
    public void ChineseIdSignsUpAndLogsIn()
    {
        using (GameHost host = new GameHost())
        {
            // SigninPage's CMSignin and the login's CMLoginRequest: each field 16 bytes on the wire.
            SMSignin signin = Assert.IsType<SMSignin>(host.Wait(r => GameNetwork.Server.instance.Signin("小明", "password12345678", r)).message);
            Assert.Equal(SMSignin.ERR_OK, signin.errCode);

            host.Login("小明", "password1234abcd");
            Assert.False(GameManager.instance.isLogined);
            host.Login("小明", "password12345678");
            Assert.True(GameManager.instance.isLogined);
        }
    }

    [Fact]
    public void FailedAssetRequestWritesNothing()
    {
        using (GameHost host = new GameHost())
        {
            // A platform without the packed assets: each request fails.
            string db = Application.persistentDataPath + "/" + DAO.Database.dbFileName;
            long size = new FileInfo(db).Length;
            // dataPath points at a folder that does not exist, so every asset request fails.
            Application.dataPath = Application.persistentDataPath + "/none";

            // GameMenuUI's GameInit keeps the database GameStart copied.
            GameInit init = new GameObject("init").AddComponent<GameInit>();
            init.StartCoroutine(init.StartInit());
            // The condition is never true, so this only lets the coroutine run for the whole
            // limit.
            Engine.RunUntil(() => false, 1);
            Assert.Equal(size, new FileInfo(db).Length);

            // GameStart on a first launch writes none, so that a later launch copies it.
            File.Delete(db);
            new GameObject("start").AddComponent<GameStart>().SendMessage("InitDatabase");
            Assert.False(File.Exists(db));
        }
    }

    [Fact]
    public void ReplyAfterADroppedOneIsReadWhole()
    {
        using (GameHost host = new GameHost())
        {
            // A login server that sends the first bytes of a 100-byte packet, then drops the connection.
            TcpListener drop = new TcpListener(IPAddress.Loopback, 0);
            drop.Start();
            // The four length bytes read as 100, then two bytes of the body; the rest never comes.
            Task.Run(() => { using (TcpClient c = drop.AcceptTcpClient()) c.GetStream().Write(new byte[] { 100, 0, 0, 0, 1, 2 }); });
            LoginMsgCommunicator comm = new LoginMsgCommunicator();
            comm.Connect("127.0.0.1", ((IPEndPoint)drop.LocalEndpoint).Port);
            comm.Send(new CMServerInfo());
            // SpinUntil's limit is in milliseconds: 10 seconds for the communicator to give up.
            Assert.True(SpinWait.SpinUntil(() => !comm.communicating, 10000), "no drop");
            Assert.Equal(MsgCommunicator.State.RESPONSEFAIL, comm.state);
            drop.Stop();

            // The next request, to the login server.
            comm.Connect("127.0.0.1", host.server.LoginPort);
            comm.Send(new CMServerInfo());
            Assert.True(SpinWait.SpinUntil(() => !comm.communicating, 10000), "no reply");
            Assert.IsType<SMServerInfo>(comm.responsedMsg);
        }
    }

    [Fact]
    public void RequestOutKeepsItsReceiver()
    {
        using (GameHost host = new GameHost())
        {
            host.LoginAndEnter("alice", "secret");
            GameNetwork.Server server = GameNetwork.Server.instance;

            // While a page's request is out: the coroutine Send, and OtherPage's log-out (no receiver) wait.
            EventReceiver reply = host.Wait(r =>
            {
                server.Send(new CMBuyEnergyState(), r);
                // All three calls are made while the first request is still out.
                server.StartCoroutine(server.Send(new CMBuyEnergyState(), new TCPMessageResponse<SMBuyEnergyState>()));
                server.LogoutFromGameServer(null);
            });

            // The first request's receiver still gets its own reply.
            Assert.Equal(EventReceiver.CODE.Ok, reply.code);
            Assert.IsType<SMBuyEnergyState>(reply.message);
        }
    }

    [Fact]
    public void CreateCharacter()
    {
        using (GameHost host = new GameHost())
        {
            // A new player: GameLoginUI enters and shows the createCharacter scene.
            Host.loginUI.idInput.text = "bob";
            Host.loginUI.passwordInput.text = "secret";
            Host.loginUI.SendMessage("OnLoginClick");
            Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "createCharacter", 60), "createCharacter not loaded");
            CreateCharacterUI createUI = Host.createUI;

            // An empty name is refused: the scene's label says so, and the player stays to name again.
            createUI.SendMessage("OnCreateClick");
            Assert.True(Engine.RunUntil(() => createUI.label.text != "", 60), "no refusal shown");
            Assert.Equal("Create fail.", createUI.label.text);
            Assert.Equal("createCharacter", Application.loadedLevelName);

            // The gen type's button chooses it.
            System.Array.Find(createUI.GetComponentsInChildren<CreateCharAnimUtil>(), t => t.type == "gen").SendMessage("OnClick");
            createUI.nameInput.text = "bob";
            createUI.SendMessage("OnCreateClick");
            Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "game0", 60), "game0 not loaded");
            // One step after the scene load before the player data is read.
            Engine.Step();
            PersistentData.PlayerData player = GameManager.instance.GetPlayerData();

            Assert.Equal("bob", player.playerName);
            // The offered first card of the chosen type (gen: job 2) leads the team.
            Assert.Contains(player.firstCardId, GameManager.instance.GetInitCardIds());
            Assert.Equal(2, DAO.CardTable.GetCardData(player.firstCardId).job);
            Assert.Equal(player.firstCardId, GameManager.instance.GetTeamInfo()[0].heroDataId);
        }
    }

    [Fact]
    public void MenuLogsInByDevice()
    {
        using (GameHost host = new GameHost())
        {
            // GameMenuUI's scene object; it logs in by device id on its own (GameInit, online config, login).
            GameObject go = new GameObject("menu");
            // The object is inactive while the component is added, so the fields below are set
            // before its Awake runs at activation.
            go.SetActive(false);
            GameMenuUI menu = go.AddComponent<GameMenuUI>();
            menu.label = Host.Widget<UILabel>(go, "label");
            menu.versionLabel = Host.Widget<UILabel>(go, "versionLabel");
            menu.serverUI = Host.Widget<ServerUI>(go, "serverUI");
            menu.loginedUI = Host.Widget<UIPanel>(go, "loginedUI").gameObject;
            menu.unloginedUI = Host.Widget<UIPanel>(go, "unloginedUI").gameObject;
            UIButtonMessage enter = Host.Widget<UIButtonMessage>(go, "enterButton");
            // A click on the enter button calls OnEnterGameClick on the menu.
            enter.target = go;
            enter.functionName = "OnEnterGameClick";
            menu.enterButton = enter.gameObject;
            go.SetActive(true);

            Assert.True(Engine.RunUntil(() => menu.enterButton.activeSelf, 60), "no login");
            // A server the login server does not run (SERVER_DOWN): the menu says so; the listed one then enters.
            int serverId = menu.serverUI.curServerInfo.serverId;
            // An id one past the listed server's, which the login server does not run.
            menu.serverUI.curServerInfo.serverId = serverId + 1;
            enter.SendMessage("OnClick");
            Assert.True(Engine.RunUntil(() => System.Array.Exists(go.GetComponentsInChildren<MessageDialog>(), d => d.text == StringResource.LOGIN.MSG_GAME_SERVER_NOT_FOUND), 60), "no answer shown");
            // Restored so the second click enters the listed server.
            menu.serverUI.curServerInfo.serverId = serverId;
            enter.SendMessage("OnClick");

            // A new device account: its character is created next.
            Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "createCharacter", 60), "createCharacter not loaded");
            Assert.True(GameManager.instance.isLogined);
        }
    }
}
