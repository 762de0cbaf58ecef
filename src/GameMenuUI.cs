/*
 * Drives the title menu from startup to entering a world. Start runs the GameInit file copy, loads
 * the online config and starts an automatic login. OnLogin then offers a retry, reports bad
 * credentials, or shows the server list and enter button and starts a periodic server refresh.
 * Entering first asks the login server, which may grant entry, report a full server or place the
 * player in a queue. Replies and dialog buttons come back by method names given as strings, so
 * handler names must match those strings.
 */
using System.Collections;
using UnityEngine;

public class GameMenuUI : MonoBehaviour
{
    /// <summary>
    /// Seconds between server list refreshes while waiting on the menu after login.
    /// </summary>
    const float RefreshServerCycle = 20.0f;
    public bool autoEnterGame = false;
    public GameObject loginUIPrefab;
    public UILabel label;
    public UILabel versionLabel;
    public GameObject enterButton;
    public GameObject loginedUI;
    public GameObject unloginedUI;
    public GameObject queueUI;
    public ServerUI serverUI;
    public QuestionDialog question;
    bool _logined = false;
    bool _canEnterGame = false;
    OnlineConfig config;
    GameObject loadingObject = null;
    public string createCharacterSceneName = "createCharacter";
    public string gameSceneName = "game0";
    void Awake()
    {
        // Hidden until a login succeeds and at least one server is known.
        enterButton.SetActive(false);
    }

    IEnumerator Start()
    {
        versionLabel.text = "V" + GameNetwork.Server.clientVersion;

        //--- Init
        GameInit initor = GetComponent<GameInit>();
        // Reuses a GameInit already on this object or adds one, and waits for its copy to finish
        // before the config is loaded.
        if (!initor)
        {
            initor = this.gameObject.AddComponent<GameInit>();
        }
        yield return StartCoroutine(initor.StartInit());

        yield return StartCoroutine(LoadOnlineConfig());
    }

    IEnumerator LoadOnlineConfig()
    {
        OnlineConfigLoader ocl = this.gameObject.AddComponent<OnlineConfigLoader>();
        // Waits one frame so the added loader gets its Start call. Only then is config read and
        // the loader destroyed.
        yield return null;
        config = ocl.config;
        Destroy(ocl);

        LoginStart();
    }



    void UpgradeClient()
    {
        // Uses the config read in LoadOnlineConfig; before that, config is null.
        Application.OpenURL(config.downloadUrl);
    }

    void LoginStart()
    {
        GameManager.instance.Login(new EventReceiver(this.gameObject, "OnLogin"));
    }
    /// <summary>
    /// Retry path for the communication error dialog: waits one second, then logs in again.
    /// </summary>
    IEnumerator OnReconnect()
    {
        yield return new WaitForSeconds(1.0f);
        LoginStart();
    }
    void OnLogin(EventReceiver param)
    {
        Log_QL.Debug("OnLogin " + param.code);
        // Every non-OK code, including the default case, shows the same communication error
        // dialog, and its retry button calls OnReconnect.
        if (param.code != EventReceiver.CODE.OK)
        {
            switch (param.code)
            {
                case EventReceiver.CODE.NetworkError:
                    GameGUI.ShowMessageDialog(
                          StringResource.MSG_COMMUNICATION_ERROR
                          , StringResource.BUTTON_RETRY
                          , this.gameObject
                          , new MessageReceiver(this.gameObject, "OnReconnect")
                          );
                    break;
                case EventReceiver.CODE.Overtime:
                    GameGUI.ShowMessageDialog(
                        StringResource.MSG_COMMUNICATION_ERROR
                        , StringResource.BUTTON_RETRY
                        , this.gameObject
                        , new MessageReceiver(this.gameObject, "OnReconnect")
                        );
                    break;
                case EventReceiver.CODE.RequestFail:
                    GameGUI.ShowMessageDialog(
                        StringResource.MSG_COMMUNICATION_ERROR
                        , StringResource.BUTTON_RETRY
                        , this.gameObject
                        , new MessageReceiver(this.gameObject, "OnReconnect")
                        );
                    break;
                case EventReceiver.CODE.ResponseFail:
                    GameGUI.ShowMessageDialog(
                        StringResource.MSG_COMMUNICATION_ERROR
                        , StringResource.BUTTON_RETRY
                        , this.gameObject
                        , new MessageReceiver(this.gameObject, "OnReconnect")
                        );
                    break;
                default:
                    GameGUI.ShowMessageDialog(
                        StringResource.MSG_COMMUNICATION_ERROR
                        , StringResource.BUTTON_RETRY
                        , this.gameObject
                        , new MessageReceiver(this.gameObject, "OnReconnect")
                        );
                    break;
            }
            return;
        }
        _logined = GameManager.instance.isLogined;
        // A request that completed without logging in shows the credentials message. For a guest,
        // the button calls OnLogoutResponse, which logs in again directly. Otherwise OkClick logs
        // out first.
        if (!_logined)
        {
            label.gameObject.SetActive(true);
            Log_QL.Debug("Login fail.");
            if (GameNetwork.Server.instance.accountType == GameNetwork.AccountInfo.guest)
            {
                GameGUI.ShowMessageDialog(
                    StringResource.LOGIN.MSG_INPUT_CORRECT_ID_OR_PASSWORD
                    , this.gameObject
                    , new MessageReceiver(this.gameObject, "OnLogoutResponse"));
            }
            else
            {
                GameGUI.ShowMessageDialog(StringResource.LOGIN.MSG_INPUT_CORRECT_ID_OR_PASSWORD
                    , this.gameObject
                    , new MessageReceiver(this.gameObject, "OkClick"));
            }
            return;
        }
        // A missing or empty server list stops here with a dialog and no retry, and the enter
        // button stays hidden.
        if (GameNetwork.Server.instance.servers == null || GameNetwork.Server.instance.servers.Length == 0)
        {
            Log_QL.Debug("Game server not found.");
            _canEnterGame = false;
            GameGUI.ShowMessageDialog(StringResource.LOGIN.MSG_GAME_SERVER_NOT_FOUND
                , this.gameObject
                , null);
            return;
        }

        _canEnterGame = true;

        serverUI.gameObject.SetActive(true);
        serverUI.SendMessage("UpdateData");
        label.gameObject.SetActive(false);

        Log_QL.Debug("Login success.");
        // Guests see the logged-out panel; account users see the logged-in panel, refreshed
        // through UpdateData.
        if (GameNetwork.Server.instance.accountType == GameNetwork.AccountInfo.guest)
        {
            unloginedUI.SetActive(true);
            loginedUI.SetActive(false);
        }
        else
        {
            loginedUI.SetActive(true);
            loginedUI.SendMessage("UpdateData");

            unloginedUI.SetActive(false);
        }
        enterButton.SetActive(true);
        // Started by string name so the matching StopCoroutine call can end it.
        StartCoroutine("RefreshServerLoop");
    }

    void OnEnterGameClick()
    {
        if (!_canEnterGame)
        {
            return;
        }
        // A server status of 0 blocks entry, and the click is silently ignored.
        if (serverUI.curServerInfo.serverStatus == 0)
        {
            return;
        }

        // The refresh stops while the request is pending. It restarts only on the generic failure
        // branch of OnEnterGameRequest.
        StopCoroutine("RefreshServerLoop");
        ShowLoading();
        GameNetwork.Server.instance.EnterGameRequest(serverUI.curServerInfo.serverId, new EventReceiver(this.gameObject, "OnEnterGameRequest"));
    }

    void OnEnterGameRequest(EventReceiver param)
    {
        // A login failure reply and any other unexpected reply both hide the loading overlay and
        // show the session expired dialog, whose button calls LoginStart.
        if (param.message is GameNetwork.Login.SMLoginFail)
        {
            Log_QL.Debug("LoginFail");
            HideLoading();
            GameGUI.ShowMessageDialog(StringResource.LOGIN.MSG_LOGIN_SESSION_EXPIRED
                , this.gameObject
                , new MessageReceiver(this.gameObject, "LoginStart"));
            return;
        }

        if (!(param.message is GameNetwork.Login.SMEnterGame))
        {
            Log_QL.Warn("Enter request fail. " + param.message);
            HideLoading();
            GameGUI.ShowMessageDialog(StringResource.LOGIN.MSG_LOGIN_SESSION_EXPIRED
                , this.gameObject
                , new MessageReceiver(this.gameObject, "LoginStart"));
            return;
        }
        GameNetwork.Login.SMEnterGame message = param.message as GameNetwork.Login.SMEnterGame;
        if (message.errCode == GameNetwork.Login.SMEnterGame.OK)
        {
            GameManager.instance.EnterGame(serverUI.curServerInfo.serverId, new EventReceiver(this.gameObject, "OnEnterGame"));
        }
        else if (message.errCode == GameNetwork.Login.SMEnterGame.SERVER_FULL)
        {
            // With SERVER_FULL, a negative queue number means no slot was given, so a full-server
            // dialog is shown. Zero or more opens the queue at that position, and the loading
            // overlay stays up.
            if (message.queueNo < 0)
            {
                // Sever is full.
                HideLoading();
                GameGUI.ShowMessageDialog(StringResource.LOGIN.MSG_GAME_SERVER_IS_FULL
                    , this.gameObject
                    , null);

            }
            else
            {
                StartQueueUp(message.queueNo);
            }
        }
        else
        {
            HideLoading();
            GameGUI.ShowMessageDialog(StringResource.LOGIN.MSG_GAME_SERVER_NOT_FOUND
                , this.gameObject
                , null);
            StartCoroutine("RefreshServerLoop");
        }
    }

    /// <summary>
    /// Shows the queue panel and passes it the position through SendMessage.
    /// </summary>
    void StartQueueUp(int queueNo)
    {
        queueUI.SetActive(true);
        queueUI.SendMessage("StartQueue", queueNo);
    }

    void OnLoginFail()
    {
        Log_QL.Debug("OnLoginFail");
        LoginStart();
    }

    /// <summary>
    /// Tells the login server that this account and session left the queue; no receiver is given,
    /// so any reply is not handled here.
    /// </summary>
    void OnCancelQueue()
    {
        Log_QL.Debug("OnCancelQueue");
        GameNetwork.Server.instance.SendToLoginServer(
            new GameNetwork.Login.CMQueueCancel(
                0
                , GameNetwork.Server.instance.accountId
                , GameNetwork.Server.instance.sessionId)
            , null);
    }

    /// <summary>
    /// Enters the server currently selected in serverUI, the same call made for a direct OK reply.
    /// </summary>
    void OnQueueComplete(int sessionId)
    {
        Log_QL.Debug("OnQueueComplete");
        //--- 自动进入游戏
        GameManager.instance.EnterGame(serverUI.curServerInfo.serverId, new EventReceiver(this.gameObject, "OnEnterGame"));
    }

    void OnEnterGame(EventReceiver param)
    {
        Log_QL.Debug("OnEnterGame");
        // Any reply other than SMEnterGame hides the overlay. An SMKey whose serverVersionCode
        // differs from versionCode gets the version dialog; everything else is only logged.
        if (!(param.message is GameNetwork.SMEnterGame))
        {
            HideLoading();
            if (param.message is GameNetwork.SMKey && (param.message as GameNetwork.SMKey).serverVersionCode != GameNetwork.Server.versionCode)
            {
                // Server version invalid.
                GameGUI.ShowMessageDialog(StringResource.MSG_SERVER_VERSION_INVALID
                    , this.gameObject
                    , null);
                return;
            }
            else
            {
                Log_QL.Warn("message is not SMEnterGame. " + param.message);
                return;
            }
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
        StartCoroutine(LoadLevelRoutine(gameSceneName));
    }

    void ShowCreateCharacterUI()
    {
        StartCoroutine(LoadLevelRoutine(createCharacterSceneName));
    }

    /// <summary>
    /// HideLoading runs once the async scene load has finished.
    /// </summary>
    IEnumerator LoadLevelRoutine(string levelName)
    {
        AsyncOperation async = Application.LoadLevelAsync(levelName);
        yield return async;
        HideLoading();
    }

    void ShowLoading()
    {
        // Adds the loading prefab under this object at z -100 and keeps it for HideLoading. A
        // missing or non-GameObject resource is logged, and no overlay is shown.
        string path = "Prefabs/UI/Loading";
        Object obj = Resources.Load(path);
        if (!obj)
        {
            Log_QL.Error("Resource not found. " + path);
            return;
        }
        if (!(obj is GameObject))
        {
            Log_QL.Error("Resource is not GameObject. " + path);
            return;
        }
        GameObject prefab = obj as GameObject;
        GameObject go = NGUITools.AddChild(this.gameObject, prefab);
        go.transform.localPosition = new Vector3(0, 0, -100);
        loadingObject = go;
    }

    void HideLoading()
    {
        // Unity's overloaded bool test also treats an already destroyed overlay as absent.
        if (loadingObject)
        {
            Object.Destroy(loadingObject);
        }
    }
    void OnAccountLoginClick()
    {
        // Spawns the account login panel under the menu at y 100, z -100 and gives it this object
        // as its target.
        GameObject go = NGUITools.AddChild(this.gameObject, loginUIPrefab);
        go.transform.localPosition = new Vector3(go.transform.localPosition.x, 100, -100);
        LoginUI ui = go.GetComponent<LoginUI>();
        ui.target = this.gameObject;
    }
    void OnAccountLogoutClick()
    {
        question.text = StringResource.LOGIN.TEXT_LOGOUT_CONFIRM;
        question.Show();
    }

    void OnLogoutResponse()
    {
        Log_QL.Debug("OnLogoutResponse");
        GameManager.instance.Login(new EventReceiver(this.gameObject, "OnLogin"));
    }

    /// <summary>
    /// Logs out, then starts a fresh login through OnLogoutResponse.
    /// </summary>
    void OkClick()
    {
        Log_QL.Debug("OkClick");
        GameNetwork.Server.instance.Logout(new EventReceiver(this.gameObject, "OnLogoutResponse"));
    }

    void CancelClick()
    {

    }

    IEnumerator RefreshServerLoop()
    {
        // Runs until stopped, requesting a new server list every RefreshServerCycle seconds.
        for (; ; )
        {
            yield return new WaitForSeconds(RefreshServerCycle);
            GameNetwork.Server.instance.RefreshServerList(new EventReceiver(this.gameObject, "OnRefreshServerList"));
        }
    }

    void OnRefreshServerList(EventReceiver r)
    {
        // Failed or unexpected replies are ignored; the loop tries again on its next cycle.
        if (r.code != EventReceiver.CODE.OK)
        {
            return;
        }
        if (!(r.message is GameNetwork.Login.SMServerList))
        {
            return;
        }
        serverUI.SendMessage("RefreshServerInfo");
    }
}
