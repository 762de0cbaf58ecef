// The start: does the host's part of the game and no more. It starts the server stand-in on 127.0.0.1, creates the
// first scene's object with GameStart, runs frames, builds each scene's objects when the game loads it (the scene
// files are not written), and acts as the user: logs in with the id and password, names a new character, and
// prints the player's state once in "game0".
//   dotnet run --project example -- <id> <password>
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    // The login scene: LoadScene in "entryMovie" names it, and GameManager.LoadMainScene goes back to the scene it logged in from.
    const string LoginScene = "login";

    static GameLoginUI loginUI;
    static CreateCharacterUI createUI;

    public static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.WriteLine("usage: example <id> <password>");
            return 2;
        }
        string dataFolder = Directory.CreateTempSubdirectory("game-example-").FullName;
        try
        {
            using (GameServer.StandInServer server = new GameServer.StandInServer(AppContext.BaseDirectory + "GameData/assets/dolDB.db", 0, 0, 12))
            {
                server.Start();
                return Run(server, args[0], args[1], dataFolder);
            }
        }
        finally
        {
            Directory.Delete(dataFolder, true);
        }
    }

    static int Run(GameServer.StandInServer server, string id, string password, string dataFolder)
    {
        Application.dataPath = AppContext.BaseDirectory + "GameData";
        Application.persistentDataPath = dataFolder;
        LordeVia.Common.ServerPath.ServerIp = "127.0.0.1";
        Engine.SceneLoadRequested += BuildScene;

        // The first scene.
        GameObject start = new GameObject("GameStart");
        start.SetActive(false);
        start.AddComponent<GameStart>().server = GameStart.SERVER.OTHER;
        start.SetActive(true);
        Engine.Step();
        // GameStart.Start set the login port to its fixed 2106: the stand-in's is a free one.
        GameNetwork.Server.loginServerPort = server.LoginPort;

        Engine.RunUntil(() => Application.loadedLevelName == LoginScene, 10);
        loginUI.idInput.text = id;
        loginUI.passwordInput.text = password;
        loginUI.SendMessage("OnLoginClick");
        Engine.RunUntil(() => Application.loadedLevelName != LoginScene || loginUI.label.text != "", 60);

        if (Application.loadedLevelName == "createCharacter")
        {
            createUI.nameInput.text = id;
            createUI.SendMessage("OnCreateClick");
            Engine.RunUntil(() => Application.loadedLevelName != "createCharacter", 60);
        }
        if (Application.loadedLevelName != "game0")
        {
            Console.WriteLine(loginUI.label.text);
            return 1;
        }
        Engine.Step();

        GameManager gm = GameManager.instance;
        PersistentData.PlayerData player = gm.GetPlayerData();
        Console.WriteLine("Player " + player.playerName + " (id " + player.playerId + "), level " + player.level + ", exp " + player.exp);
        Console.WriteLine("Money " + player.money + ", gold " + player.gold + ", energy " + player.currentEnergy + "/" + player.maxEnergy);
        HeroInfo[] cards = gm.GetHeroesInfo();
        Console.WriteLine("Cards (" + cards.Length + "): " + string.Join(", ", cards.Select(h => h.name + " Lv" + h.level + " #" + h.heroId)));
        Data.RuneData[] runes = gm.GetRuneDataInfo();
        Console.WriteLine("Runes (" + runes.Length + "): " + string.Join(", ", runes.Select(r => r.runeTmp.name + " #" + r.uid)));
        Console.WriteLine("Team: " + string.Join(", ", gm.GetTeamInfo().Select(h => h == null ? "-" : h.name + " #" + h.heroId)));
        return 0;
    }

    // A scene's objects as the scene holds them, with their inspector fields set before they wake.
    static void BuildScene(string scene)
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

    static T Widget<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go.AddComponent<T>();
    }
}
