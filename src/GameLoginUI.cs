/*
 * Handles an id and password login form. OnLoginClick checks both fields and asks GameManager to
 * log in. OnLogin records the result and whether any game server exists, and on success enters the
 * first listed server. The enter reply loads either the character creation scene for a new player
 * or the game scene. The replies arrive through EventReceiver by method names given as strings, so
 * those names must stay in step.
 */
using UnityEngine;

public class GameLoginUI : MonoBehaviour
{
    public UIInput idInput;
    public UIInput passwordInput;
    public UILabel label;
    public GameObject enterButton;
    bool _logined = false;
    bool _canEnterGame = false;
    public string createCharacterSceneName = "createCharacter";
    public string gameSceneName = "game0";
    void Awake()
    {
        enterButton.SetActive(false);
    }
    // Use this for initialization
    void Start()
    {
    }

    void OnLoginClick()
    {
        string id = idInput.text;
        string password = passwordInput.text;
        // An empty field only logs an error; nothing is shown to the user and no request is sent.
        if (string.IsNullOrEmpty(id))
        {
            Log_QL.Error("id is null");
            return;
        }
        if (string.IsNullOrEmpty(password))
        {
            Log_QL.Error("Password is null");
            return;
        }
        GameManager.instance.Login(id, password, new EventReceiver(this.gameObject, "OnLogin"));
    }
    void OnLogin(EventReceiver param)
    {
        _logined = GameManager.instance.isLogined;
        // The server check runs before the login result is examined, so _canEnterGame reflects the
        // server list even when login failed.
        if (GameNetwork.Server.instance.servers == null || GameNetwork.Server.instance.servers.Length == 0)
        {
            Log_QL.Debug("Game server not fount.");
            _canEnterGame = false;
        }
        else
        {
            _canEnterGame = true;
        }
        if (_logined)
        {
            label.gameObject.SetActive(false);
            Log_QL.Debug("Login success.");
            OnEnterGameClick();
        }
        else
        {
            label.gameObject.SetActive(true);
            label.text = "Connect fail.";
            Log_QL.Debug("Login fail.");
        }
    }

    void OnEnterGameClick()
    {
        if (!_canEnterGame)
        {
            return;
        }
        // Always picks servers[0]; the check in OnLogin ensured the array was non-null and
        // non-empty.
        GameManager.instance.EnterGame(GameNetwork.Server.instance.servers[0].serverId, new EventReceiver(this.gameObject, "OnEnterGame"));
    }

    void OnEnterGame(EventReceiver param)
    {
        Log_QL.Debug("OnEnterGame");
        if (!(param.message is GameNetwork.SMEnterGame))
        {
            Log_QL.Error("message is not SMEnterGame. " + param.message);
            label.gameObject.SetActive(true);
            label.text = "Connect fail.";
            return;
        }
        GameNetwork.SMEnterGame message = param.message as GameNetwork.SMEnterGame;
        if (message.isNewPlayer)
        {
            ShowCreateCharacterUI();
        }
        else
        {
            EnterGame();
        }
    }

    void EnterGame()
    {
        Application.LoadLevel(gameSceneName);
    }

    void ShowCreateCharacterUI()
    {
        Application.LoadLevel(createCharacterSceneName);
    }
}
