// The start: does the host's part of the game and no more. It starts the server stand-in on 127.0.0.1, starts the
// game through Host (GameStart in the first scene, each scene's objects when the game loads it), and acts as the
// user: logs in with the id and password, names a new character, and prints the player's state once in "game0".
//   dotnet run --project example -- <id> <password>
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.WriteLine("usage: example <id> <password>");
            // Exit code 2 means bad arguments, 1 means the game did not reach "game0", and 0 means
            // success.
            return 2;
        }
        // The folder is deleted in the finally block, so it is removed even when Run fails or
        // throws.
        string dataFolder = Directory.CreateTempSubdirectory("game-example-").FullName;
        try
        {
            // The using block sits inside the try, so the server is disposed before its data
            // folder is deleted.
            using (GameServer.StandInServer server = new GameServer.StandInServer(AppContext.BaseDirectory + "GameData/assets/dolDB.db", 0, 0, GameServer.StandInServer.DefaultServerVersion))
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
        if (!Host.Start(server, dataFolder))
        {
            Console.WriteLine("login scene not loaded");
            return 1;
        }
        GameLoginUI loginUI = Host.loginUI;
        loginUI.idInput.text = id;
        loginUI.passwordInput.text = password;
        loginUI.SendMessage("OnLoginClick");
        // Stops when the scene changes or the login label shows text, whichever comes first. 60 is
        // the cap passed to RunUntil.
        Engine.RunUntil(() => Application.loadedLevelName != Host.LoginScene || loginUI.label.text != "", 60);

        // An account with no character lands in "createCharacter". The character is named after
        // the id.
        if (Application.loadedLevelName == "createCharacter")
        {
            CreateCharacterUI createUI = Host.createUI;
            createUI.nameInput.text = id;
            createUI.SendMessage("OnCreateClick");
            Engine.RunUntil(() => Application.loadedLevelName != "createCharacter" || createUI.label.text != "", 60);
            if (Application.loadedLevelName == "createCharacter")
            {
                Console.WriteLine(createUI.label.text);
                return 1;
            }
        }
        // If the game is still outside "game0" here, the login label holds the reason.
        if (Application.loadedLevelName != "game0")
        {
            Console.WriteLine(loginUI.label.text);
            return 1;
        }
        // Steps once after the load before GameManager.instance and its data are read.
        Engine.Step();

        GameManager gm = GameManager.instance;
        PersistentData.PlayerData player = gm.GetPlayerData();
        Console.WriteLine("Player " + player.playerName + " (id " + player.playerId + "), level " + player.level + ", exp " + player.exp);
        Console.WriteLine("Money " + player.money + ", gold " + player.gold + ", energy " + player.currentEnergy + "/" + player.maxEnergy);
        HeroInfo[] cards = gm.GetHeroesInfo();
        Console.WriteLine("Cards (" + cards.Length + "): " + string.Join(", ", cards.Select(h => h.name + " Lv" + h.level + " #" + h.heroId)));
        Data.RuneData[] runes = gm.GetRuneDataInfo();
        Console.WriteLine("Runes (" + runes.Length + "): " + string.Join(", ", runes.Select(r => r.runeTmp.name + " #" + r.uid)));
        // Empty team slots are null and print as "-".
        Console.WriteLine("Team: " + string.Join(", ", gm.GetTeamInfo().Select(h => h == null ? "-" : h.name + " #" + h.heroId)));
        return 0;
    }
}
