// The host's part of the game, which Unity's player and the scene files do in the real build: the first scene's
// object with GameStart, and each scene's objects as the scene holds them when the game loads it. The start
// (Program) and the tests start the game through it.
using System;
using UnityEngine;

public static class Host
{
    // The login scene: LoadScene in "entryMovie" names it, and GameManager.LoadMainScene goes back to the scene it logged in from.
    public const string LoginScene = "login";

    public static GameLoginUI loginUI;
    public static CreateCharacterUI createUI;

    // Starts the game against the server stand-in, with dataFolder as persistentDataPath, and runs frames until
    // the login scene is in.
    public static bool Start(GameServer.StandInServer server, string dataFolder)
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
        return Engine.RunUntil(() => Application.loadedLevelName == LoginScene, 10);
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
                createUI.label = Widget<UILabel>(go, "label");
                // The types, each with its labels and the button that chooses it; "str" is chosen first.
                foreach (string type in new[] { "str", "dod", "gen" })
                {
                    CreateCharAnimUtil typeObj = Widget<CreateCharAnimUtil>(go, type);
                    typeObj.type = type;
                    typeObj.typeInfoLabel = Widget<UILabel>(typeObj.gameObject, "typeInfoLabel");
                    typeObj.typeLabel = Widget<UILabel>(typeObj.gameObject, "typeLabel");
                    UIButtonMessage button = typeObj.gameObject.AddComponent<UIButtonMessage>();
                    button.target = go;
                    button.functionName = "OnTypeClick";
                    createUI.selectedType = createUI.selectedType ?? typeObj;
                }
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
}
