using UnityEngine;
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
            host.Login("alice", "secret");
            GameNetwork.Login.SMLoginResponse answer = Assert.IsType<GameNetwork.Login.SMLoginResponse>(host.Login("alice", "wrong").message);
            Assert.NotEqual(0, answer.loginOk);

            Host.loginUI.idInput.text = "alice";
            Host.loginUI.passwordInput.text = "wrong";
            Host.loginUI.SendMessage("OnLoginClick");
            Engine.RunUntil(() => Host.loginUI.label.text != "", 10);

            Assert.False(GameManager.instance.isLogined);
            Assert.Equal("Connect fail.", Host.loginUI.label.text);
            Assert.Equal(Host.LoginScene, Application.loadedLevelName);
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
            go.SetActive(false);
            GameMenuUI menu = go.AddComponent<GameMenuUI>();
            menu.label = Host.Widget<UILabel>(go, "label");
            menu.versionLabel = Host.Widget<UILabel>(go, "versionLabel");
            menu.serverUI = Host.Widget<ServerUI>(go, "serverUI");
            menu.loginedUI = Host.Widget<UIPanel>(go, "loginedUI").gameObject;
            menu.unloginedUI = Host.Widget<UIPanel>(go, "unloginedUI").gameObject;
            UIButtonMessage enter = Host.Widget<UIButtonMessage>(go, "enterButton");
            enter.target = go;
            enter.functionName = "OnEnterGameClick";
            menu.enterButton = enter.gameObject;
            go.SetActive(true);

            Assert.True(Engine.RunUntil(() => menu.enterButton.activeSelf, 60), "no login");
            enter.SendMessage("OnClick");

            // A new device account: its character is created next.
            Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "createCharacter", 60), "createCharacter not loaded");
            Assert.True(GameManager.instance.isLogined);
        }
    }
}
