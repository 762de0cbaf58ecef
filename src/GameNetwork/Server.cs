/*
 * Singleton Unity component that carries every network exchange for the client. It owns one
 * ServerConnection to the login server, which it connects to in Awake, and one to the game server,
 * which is connected only when a server is entered. Login-side calls store the caller's
 * EventReceiver and send; OnLoginResponse updates session, account and server-list state and then
 * passes the reply to that receiver. Game-side sends go through _requesting, so only one request
 * is outstanding at a time and a refused one can be parked in a single pending slot. A
 * WaitResponse coroutine shows a busy indicator and forces an Overtime result if no reply comes,
 * and OnGameResponse clears all of this for every reply or failure.
 */
using System.Text;
using System.Collections;
using UnityEngine;
using GameNetwork.Login;

// Client이 정보를 요청하는 것에 대해 서버가 응답하는 방식
//       1) S->C : SM 메시지, 정보가 없거나 변경이 되어 서버가 클라이언트로 보내줘야 할 때.
//       2) C->S->C : TCPMessageReqeust, TCPMessageResponse, 클라이언트가 요청하였고 서버가 응답해줄 때.

namespace GameNetwork
{
    public class Server : MonoBehaviour
    {
        // Connection
        public static string loginServerIp = "127.0.0.1";
        /// <summary>
        /// Together with loginServerIp, this is read once in Awake when the login connection is
        /// opened, so later changes do not affect that connection.
        /// </summary>
        public static int loginServerPort = 2106;
        
        /// <summary>
        /// Seconds WaitResponse waits after a game-server send before it shows the busy indicator.
        /// </summary>
        public static float showNetworkingTime = 1f;
        /// <summary>
        /// Further seconds after the indicator appears before the request is abandoned; with the
        /// defaults a request times out 31 seconds after it was sent.
        /// </summary>
        public static float overtime = 30f;
        
        public static int versionCode = 1;
        public static int clientVersionCode = 1;
        public static string clientVersion = string.Empty;
        public static bool includeZeroClientVersionCode = true;

        // ResponseTime
        private float _sendStartTime;
        /// <summary>
        /// Seconds between the last game-server send and its reply, computed in OnGameResponse from
        /// _sendStartTime.
        /// </summary>
        private float _responseTime;

        // List of Servers info
        public struct ServerInfo
        {
            public int serverId;
            public string ip;
            public int port;
            public int serverStatus;
            public string serverName;
        }

        // Server info
        private Server.ServerInfo[] _servers;
        /// <summary>
        /// Copy of the entry picked by EnterGameServer; ServerInfo is a struct, so later list
        /// rebuilds do not change this copy.
        /// </summary>
        private Server.ServerInfo _curServerInfo;
        /// <summary>
        /// Position in _servers of the last-used server, set from _lastServerId when the list is
        /// rebuilt and from the chosen entry in EnterGameServer; -1 when nothing matches.
        /// </summary>
        private int _lastServerIndex;
        /// <summary>
        /// Taken from a successful login reply and replaced by successful SMEnterGame and
        /// SMQueueCheck replies; each change is mirrored into CMPlayerMessage.sessionId.
        /// </summary>
        private int _sessionId;

        // Account info
        private int _accountType;
        private int _accountId;
        private int _lastServerId;
        private string _id;
        /// <summary>
        /// _id and _password are set by the login calls and saved to PlayerPrefs in the success
        /// branch of OnLoginResponse for non-device accounts, after which the password field is
        /// cleared.
        /// </summary>
        private string _password;

        // Singleton
        private static Server _instance;

        // Connection
        private ServerConnection _loginConnection;
        private ServerConnection _gameConnection;
        /// <summary>
        /// Receiver for the outstanding reply; each send or login call replaces it, and the
        /// handlers detach it before notifying it.
        /// </summary>
        private EventReceiver _eventReceiver;

        // Request
        private bool _requesting;
        /// <summary>
        /// True from a gated game-server Send until OnGameResponse or the WaitResponse timeout;
        /// while it is true, further gated sends are refused.
        /// </summary>
        private TCPMessage _requestMsg;
        /// <summary>
        /// Single pending slot: a send refused while busy overwrites whatever is parked here, so
        /// only the latest waiting message survives for RetrySendNextMessage.
        /// </summary>
        private TCPMessage _nextRequestMsg;
        private EventReceiver _nextRequestEventReceiver;

        // Gets, Sets
        public float responseTime
        {
            get { return _responseTime; }
        }

        public ServerInfo[] servers
        {
            get { return _servers; }
        }

        public ServerInfo curServerInfo
        {
            get { return _curServerInfo; }
        }

        public int lastServerIndex
        {
            get { return _lastServerIndex; }
        }

        public string userId
        {
            get { return _id; }
        }

        public int sessionId
        {
            get { return _sessionId; }
        }

        public int accountType
        {
            get { return _accountType; }
        }

        public int accountId
        {
            get { return _accountId; }
        }

        public string deviceId
        {
            // Unity's per-device identifier, used as the login key for device accounts in
            // Login(EventReceiver).
            get { return SystemInfo.deviceUniqueIdentifier; }
        }

        static public Server instance
        {
            get
            {
                // Created on first access on a GameObject named _Server that survives scene loads.
                // Awake runs inside AddComponent, so it still sees _instance as null and registers
                // the new component itself.
                if (_instance == null)
                {
                    GameObject go = new GameObject("_Server");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<Server>();
                }

                return _instance;
            }
        }

        void Awake()
        {
            // A second Server component destroys only itself, not its GameObject, and skips the
            // connection setup, which leaves the first instance in charge.
            if (_instance != this)
            {
                if (_instance != null)
                {
                    Log_QL.Warn("Server already exist.");
                    Destroy(this);
                    return;
                }

                _instance = this;
            }

            Log_QL.Debug("login " + Server.loginServerIp + ", " + Server.loginServerPort);

            // Both connections are extra components on the singleton's GameObject. The login
            // connection opens at once; the game connection only gets its communicator here and is
            // connected later by EnterGameServer.
            _loginConnection = _instance.gameObject.AddComponent<ServerConnection>();
            _loginConnection.communicator = new LoginMsgCommunicator();
            _loginConnection.onResponse += OnLoginResponse;
            _loginConnection.Connect(Server.loginServerIp, Server.loginServerPort);

            _gameConnection = _instance.gameObject.AddComponent<ServerConnection>();
            _gameConnection.communicator = new GameMsgCommunicator();
            _gameConnection.onResponse += OnGameResponse;
        }

        // Function
        private EventReceiver eventReceiver
        {
            set
            {
                // Every change of receiver is logged, including the clears the handlers make.
                Log_QL.Debug("Server eventReceiver change. " + value);
                _eventReceiver = value;
            }
            get { return _eventReceiver; }
        }

        #region Send Functions
        public void Connect(EventReceiver eventReceiver)
        {
            this.eventReceiver = eventReceiver;
            // The reply is handled by the SMServerInfo branch of OnLoginResponse, which rebuilds
            // the server list.
            _loginConnection.Send(new CMServerInfo());
        }

        public void Signin(string id, string password, EventReceiver eventReceiver)
        {
            this.eventReceiver = eventReceiver;

            // The SMSignin reply changes no state here and is passed straight to the receiver.
            CMSignin req = new CMSignin(0, id, password);
            _loginConnection.Send(req);
        }

        public void BindByThirdParty(string id, string password, long accid, int type, EventReceiver eventReceiver)
        {

            this.eventReceiver = eventReceiver;

            // Needs _accountId and _sessionId from an earlier successful login; the id and
            // password arguments are not sent.
            CMThirdPartyBindRequest req = new CMThirdPartyBindRequest(0, accid, type, this._accountId, this._sessionId);
            _loginConnection.Send(req);
        }

        public void LoginByThirdParty(string id, string password, long accid, int type, EventReceiver eventReceiver)
        {
            this.eventReceiver = eventReceiver;
            // Type, id and password are stored now so that a successful reply can save them; only
            // accid and type go over the wire.
            _accountType = type;
            _id = id;
            _password = password;

            CMLoginRequest req = new CMLoginRequest(0, accid, type);
            _loginConnection.Send(req);
        }
        
        public void Login(string id, string password, EventReceiver eventReceiver)
        {
            this.eventReceiver = eventReceiver;
            // On success, OnLoginResponse writes id, password and type to the PlayerPrefs keys U8,
            // P8 and T4, which Login(EventReceiver) reads back.
            _accountType = (int)ACCOUNT_TYPE.ACCOUNT;
            _id = id;
            _password = password;

            CMLoginRequest req = new CMLoginRequest(0, id, password);
            _loginConnection.Send(req);
        }

        public void Login(EventReceiver eventReceiver)
        {
            // Automatic login: when T4 records a plain account, it logs in again with the saved U8
            // and P8 values. In every other case, including a missing T4 or another stored type,
            // it falls back to a device login keyed by deviceId.
            if (PlayerPrefs.HasKey("T4") == true)
            {
                int n = PlayerPrefs.GetInt("T4", 0);
                _accountType = n;

                if (n == (int)ACCOUNT_TYPE.ACCOUNT)
                {
                    string id = PlayerPrefs.GetString("U8");
                    string password = PlayerPrefs.GetString("P8");
                    this.Login(id, password, eventReceiver);

                    return;
                }
            }
            
            this.eventReceiver = eventReceiver;
            string deviceId = this.deviceId;

            CMLoginRequest req = new CMLoginRequest(0, deviceId);
            _loginConnection.Send(req);
        }

        /// <summary>
        /// Sends nothing to the server. Saved state is reset to a device account, with P8 removed
        /// and U8 kept, and a locally built SMLogoutResponse is delivered to the receiver at once;
        /// eventReceiver must therefore not be null.
        /// </summary>
        public void Logout(EventReceiver eventReceiver)
        {
            // PlayerPrefs 삭제
            if (this.accountType != (int)ACCOUNT_TYPE.DEVICE)
            {
                PlayerPrefs.SetInt("T4", (int)ACCOUNT_TYPE.DEVICE);
                PlayerPrefs.DeleteKey("P8");
                PlayerPrefs.Save();
            }
            
            {
                // 결과가 필요없음. 바로 결과 콜백
                eventReceiver.message = new SMLogoutResponse();
                eventReceiver.Send();
            }
        }

        public void RefreshServerList(EventReceiver eventReceiver)
        {
            this.eventReceiver = eventReceiver;
            // The SMServerList reply rebuilds _servers through UpdateServerList.
            CMServerList req = new CMServerList(0, this._accountId, this._sessionId);

            _loginConnection.Send(req);
        }

        public void EnterGameRequest(int serverId, EventReceiver eventReceiver)
        {
            this.eventReceiver = eventReceiver;

            // The id is cast to byte, so ids above 255 wrap; for example, 300 becomes 44. A
            // successful SMEnterGame reply replaces the session id.
            GameNetwork.Login.CMEnterGame req = new GameNetwork.Login.CMEnterGame(0, this._accountId, this._sessionId, (byte)serverId);
            _loginConnection.Send(req);
        }

        // LoginServer Message Send
        public void SendToLoginServer(TCPMessage req, EventReceiver eventReceiver)
        {
            // Like the other login calls, this is not gated by _requesting and starts no timeout;
            // the reply reaches the receiver through OnLoginResponse.
            this.eventReceiver = eventReceiver;
            _loginConnection.Send(req);
        }

        // 게임 서버에서 나가기 
        public void LogoutFromGameServer(EventReceiver eventReceiver)
        {
            // When Send returns false, because the game connection is busy or the send was
            // rejected, the receiver is also sent directly here with whatever code it holds at
            // that point.
            if (this.Send(new CMExitGame(), eventReceiver))
                return;

            if (eventReceiver != null)
            {
                eventReceiver.Send();
            }
        }

        public void EnterGameServer(int serverId, EventReceiver eventReceiver)
        {
            // The receiver is set before validation, so an early return leaves it registered for
            // the next game-server reply. Needs _servers from a login, server-list or server-info
            // reply; with no list it does nothing.
            this.eventReceiver = eventReceiver;

            if (_servers == null)
                return;

            ServerInfo server = new ServerInfo();

            // If no entry matches, server keeps its default value, whose serverId is 0, and the
            // check below reports it as not found.
            foreach (ServerInfo serverInfo in _servers)
            {
                if (serverInfo.serverId == serverId)
                {
                    server = serverInfo;
                    break;
                }
            }

            if (server.serverId == 0)
            {
                Log_QL.Error("Server not found. " + serverId);
                return;
            }

            // A second pass records the chosen entry's position and a copy of it as the current
            // server.
            _lastServerIndex = -1;

            for (int i = 0; i < _servers.Length; ++i)
            {
                if (_servers[i].serverId == serverId)
                {
                    _lastServerIndex = i;
                    _curServerInfo = _servers[i];
                    break;
                }
            }

            // The entry message is sent directly on the game connection rather than through Send,
            // so _requesting is not set and no timeout starts; the reply still passes through
            // OnGameResponse.
            _gameConnection.Connect(server.ip, server.port);
            _gameConnection.Send(new CMEnterGame());
        }

        // Game Server Message
        public IEnumerator Send<T>(TCPMessage msg, TCPMessageResponse<T> response) where T : TCPMessage
        {
            // Coroutine form of Send. When busy, it parks msg in the pending slot with no receiver
            // and reports success as false; otherwise it starts the timeout and sends, reporting
            // failure only when the connection rejects the send.
            if (_requesting)
            {
                bool retryChat = true;

                if (retryChat)
                {
                    Log_QL.Debug("wait " + _requestMsg + ", " + msg + " " + this.eventReceiver);
                    _nextRequestMsg = msg;
                    _nextRequestEventReceiver = null;
                }

                response.success = false;
                yield break;
            }

            Log_QL.Debug("Send " + msg + " " + this.eventReceiver);

            _sendStartTime = Time.time;

            _requestMsg = msg;
            StartCoroutine(WaitResponse());

            _requesting = true;
            this.eventReceiver = this.eventReceiver;

            if (!_gameConnection.Send(msg))
            {
                response.success = false;
                yield break;
            }

            // After a successful send the coroutine ends one frame later; the reply arrives
            // separately through OnGameResponse and the shared eventReceiver.
            yield return null;
        }

        /// <summary>
        /// The default overload waits: a send refused while busy is parked for
        /// RetrySendNextMessage.
        /// </summary>
        public bool Send(TCPMessage msg, EventReceiver eventReceiver)
        {
            return Send(msg, eventReceiver, true);
        }

        public bool Send(TCPMessage msg, EventReceiver eventReceiver, bool waitIdle)
        {
            // When busy with waitIdle set, msg and its receiver take the pending slot and the
            // receiver is told at once with code Requesting. Without waitIdle the message is
            // dropped. Either way the method returns false.
            if (_requesting)
            {
                if (waitIdle)
                {
                    Log_QL.Debug("wait " + _requestMsg + ", " + msg + " " + eventReceiver);
                    _nextRequestMsg = msg;
                    _nextRequestEventReceiver = eventReceiver;

                    if (eventReceiver != null)
                    {
                        eventReceiver.code = EventReceiver.CODE.Requesting;
                        eventReceiver.Send();
                    }
                }

                return false;
            }

            Log_QL.Debug("Send " + msg + " " + eventReceiver);

            // The busy flag, receiver and timeout are set before sending. A rejected send calls
            // OnGameResponse synchronously through ServerConnection, which clears the flag, stops
            // the timeout and notifies the receiver before false is returned here.
            _sendStartTime = Time.time;

            _requestMsg = msg;
            _requesting = true;
            this.eventReceiver = eventReceiver;
            StartCoroutine(WaitResponse());

            return _gameConnection.Send(msg);
        }

        /// <summary>
        /// Returns true when nothing is parked. Otherwise it resends the parked message with its
        /// receiver through the waiting Send, and the slot is cleared only if that send goes out;
        /// if the connection is still busy, Send parks it again.
        /// </summary>
        public bool RetrySendNextMessage()
        {
            if (_nextRequestMsg == null)
                return true;

            bool ret = Send(_nextRequestMsg, _nextRequestEventReceiver);

            if (ret)
            {
                _nextRequestMsg = null;
                _nextRequestEventReceiver = null;
            }

            return ret;
        }

        #endregion Send Functions

        /// <summary>
        /// Timeout for one game-server request, started by Send and cancelled by StopAllCoroutines
        /// in OnGameResponse. With the defaults, the indicator appears at 1 s. At 31 s the
        /// indicator is hidden, the game connection is closed, the busy flag is cleared, and any
        /// receiver is detached and given code Overtime.
        /// </summary>
        private IEnumerator WaitResponse()
        {
            // 상태표시창 띄우기
            yield return new WaitForSeconds(Server.showNetworkingTime);

            GameGUI.ShowNetworking();

            // 타임아웃
            yield return new WaitForSeconds(Server.overtime);

            // 상태표시창 없애기
            GameGUI.HideNetworking();

            // 서버와의 연결을 끊는다.
            _gameConnection.Close();

            _requesting = false;

            if (this.eventReceiver != null)
            {
                EventReceiver er = this.eventReceiver;
                this.eventReceiver = null;
                er.code = EventReceiver.CODE.Overtime;
                er.Send();
            }

            Log_QL.Warn("Request overtime. " + _requestMsg);
        }

        /// <summary>
        /// Replaces _servers with a new array even when serverNum is zero; in that case the array
        /// is empty and _lastServerIndex keeps its old value. Entries are filled in the order of
        /// servers, slots past its length stay default, and servers must not hold more than
        /// serverNum entries.
        /// </summary>
        private void UpdateServerList(int serverNum, SMLoginResponse.ServerInfo[] servers)
        {
            _servers = new ServerInfo[serverNum];

            if (serverNum <= 0)
                return;

            Log_QL.Debug("Servers " + serverNum);

            int lastServerId = _lastServerId;

            _lastServerIndex = -1;
            int i = 0;

            foreach (SMLoginResponse.ServerInfo serverInfo in servers)
            {
                // _lastServerId comes from the last successful login reply, and the position of
                // the matching entry becomes _lastServerIndex.
                if (serverInfo.serverId == lastServerId)
                {
                    _lastServerIndex = i;
                }

                _servers[i] = new ServerInfo();
                _servers[i].serverId = serverInfo.serverId;
                _servers[i].serverName = serverInfo.serverName;
                _servers[i].ip = serverInfo.ip[0] + "." + serverInfo.ip[1] + "." + serverInfo.ip[2] + "." + serverInfo.ip[3];
                _servers[i].port = serverInfo.port;
                _servers[i].serverStatus = serverInfo.serverStatus;
                Log_QL.Debug("\t" + serverInfo.ip[0] + "." + serverInfo.ip[1] + "." + serverInfo.ip[2] + "." + serverInfo.ip[3] + " " + serverInfo.port + " " + serverInfo.serverName + " " + serverInfo.serverStatus);
                ++i;
            }
        }

        #region Response Handler
        /// <summary>
        /// Handles every callback from the login connection. A state other than RESPONSED changes
        /// no account state and is mapped to a receiver code: REQUESTFAIL, RESPONSEFAIL, or
        /// NetworkError for anything else. A reply updates state according to its type and then
        /// reaches the current receiver, if any, with code Ok, including SMLoginFail and failed
        /// logins.
        /// </summary>
        private void OnLoginResponse(MsgCommunicator.State state, TCPMessage responsedMsg)
        {
            if (state != MsgCommunicator.State.RESPONSED)
            {
                Log_QL.Warn("Response fail.");

                if (this.eventReceiver != null)
                {
                    EventReceiver er = this.eventReceiver;
                    this.eventReceiver = null;

                    switch (state)
                    {
                        case MsgCommunicator.State.REQUESTFAIL:
                            er.code = EventReceiver.CODE.RequestFail;
                            break;
                        case MsgCommunicator.State.RESPONSEFAIL:
                            er.code = EventReceiver.CODE.ResponseFail;
                            break;
                        default:
                            er.code = EventReceiver.CODE.NetworkError;
                            break;
                    }

                    er.message = responsedMsg;
                    er.Send();
                }
                return;
            }

            if (responsedMsg is GameNetwork.Login.SMLoginFail)
            {
                var m = responsedMsg as GameNetwork.Login.SMLoginFail;

                // 이곳에서 처리한후 자식에게 보낼 필요없음
            }
            else if (responsedMsg is GameNetwork.Login.SMServerList)
            {
                var m = responsedMsg as GameNetwork.Login.SMServerList;

                UpdateServerList(m.serverNum, m.servers);
            }
            else if (responsedMsg is GameNetwork.Login.SMSignin)
            {
                var m = responsedMsg as GameNetwork.Login.SMSignin;

            }
            else if (responsedMsg is GameNetwork.Login.SMServerInfo)
            {
                var m = responsedMsg as GameNetwork.Login.SMServerInfo;

                Log_QL.Debug("Notice: " + m.notice);

                UpdateServerList(m.serverNum, m.servers);

                int lastServerId = _lastServerId;

                _lastServerIndex = -1;
                for (int i = 0; i < m.serverNum; i++)
                {
                    if (_servers[i].serverId == lastServerId)
                    {
                        _lastServerIndex = i;
                        break;
                    }
                }
            }
            else if (responsedMsg is GameNetwork.Login.SMLoginResponse)
            {
                var m = responsedMsg as GameNetwork.Login.SMLoginResponse;

                // A loginOk of 0 means success; any other value is only logged and passed on to
                // the receiver.
                if (m.loginOk == 0) // 로그인 성공
                {
                    Log_QL.Debug("Notice: " + m.notice);
                    Log_QL.Debug("accountId: " + m.accountId);
                    _sessionId = m.sessionId;
                    _accountType = m.accountType;
                    _accountId = m.accountId;
                    _lastServerId = m.lastServerId;
                    
                    // These static fields on CMPlayerMessage also get the session id from
                    // successful SMEnterGame and SMQueueCheck replies.
                    CMPlayerMessage.accountId = this._accountId;
                    CMPlayerMessage.sessionId = this._sessionId;

                    UpdateServerList(m.serverNum, m.servers);

                    // PlayerPrefs 추가
                    if (_accountType != (int)ACCOUNT_TYPE.DEVICE)
                    {
                        PlayerPrefs.SetString("U8", this._id);
                        PlayerPrefs.SetString("P8", this._password);

                        PlayerPrefs.SetInt("T4", _accountType);
                        PlayerPrefs.Save();

                        this._password = null;
                    }
                    else
                    {
                        PlayerPrefs.SetInt("T4", _accountType);
                        PlayerPrefs.Save();
                    }
                }
                else
                {
                    Log_QL.Debug("Login fail. " + m.loginOk);
                }
            }
            else if (responsedMsg is GameNetwork.Login.SMLogoutResponse)
            {
                var m = responsedMsg as GameNetwork.Login.SMLogoutResponse;

                // Applies the same PlayerPrefs reset that Logout performs locally.
                if (this.accountType != (int)ACCOUNT_TYPE.DEVICE)
                {
                    PlayerPrefs.SetInt("T4", (int)ACCOUNT_TYPE.DEVICE);
                    PlayerPrefs.DeleteKey("P8");
                    PlayerPrefs.Save();
                }

            }
            else if (responsedMsg is GameNetwork.Login.SMThirdPartyBindResponse)
            {
                var m = responsedMsg as GameNetwork.Login.SMThirdPartyBindResponse;
                
            }
            else if (responsedMsg is GameNetwork.Login.SMEnterGame)
            {
                var m = responsedMsg as GameNetwork.Login.SMEnterGame;
                
                // Only a successful entry replaces the session id; errors reach the receiver only
                // inside the message.
                if(m.errCode == (int)GameEnterErrorCode.OK)
                {
                    _sessionId = m.sessionId;
                    CMPlayerMessage.sessionId = this._sessionId;
                }       
            }
            else if (responsedMsg is GameNetwork.Login.SMQueueCheck)
            {
                var m = responsedMsg as GameNetwork.Login.SMQueueCheck;

                if (m.errCode == (int)QueueCheck.QUEUE_CHECK_OK)
                {
                    _sessionId = m.sessionId;
                    CMPlayerMessage.sessionId = this._sessionId;
                }
            }

            // 이벤트 제어(Page)쪽에 알려준다.
            if (this.eventReceiver != null)
            {
                EventReceiver er = this.eventReceiver;
                this.eventReceiver = null;
                er.code = EventReceiver.CODE.Ok;
                er.message = responsedMsg;
                er.Send();
            }
        }

        /// <summary>
        /// Every callback from the game connection ends the current request: the busy flag is
        /// cleared, all coroutines on this component are stopped (the timeout included) and the
        /// indicator is hidden. responseTime is the time since the last send; for example, a send
        /// at 12.0 s answered at 12.35 s gives 0.35 s.
        /// </summary>
        private void OnGameResponse(MsgCommunicator.State state, TCPMessage responsedMsg)
        {
            if (GameGUI.instance != null)
            {
                GameGUI.instance.CheckNetWork();
            }

            _responseTime = Time.time - _sendStartTime;

            _requesting = false;
            StopAllCoroutines();
            GameGUI.HideNetworking();

            if (state != MsgCommunicator.State.RESPONSED)
            {
                Log_QL.Warn("Response fail." + state);

                // An invalid version also shows a dialog, then falls to the default case and
                // reaches the receiver as NetworkError.
                if (state == MsgCommunicator.State.VERSIONINVALID)
                {
                    GameGUI.ShowMessageDialog(StringResource.MSG_SERVER_VERSION_INVALID, null);
                }

                if (this.eventReceiver != null)
                {
                    EventReceiver er = this.eventReceiver;
                    this.eventReceiver = null;

                    switch (state)
                    {
                        case MsgCommunicator.State.REQUESTFAIL:
                            er.code = EventReceiver.CODE.RequestFail;
                            break;
                        case MsgCommunicator.State.RESPONSEFAIL:
                            er.code = EventReceiver.CODE.ResponseFail;
                            break;
                        default:
                            er.code = EventReceiver.CODE.NetworkError;
                            break;
                    }

                    er.message = responsedMsg;
                    er.Send();
                }

                return;
            }

            if (this.eventReceiver != null)
            {
                this.eventReceiver.code = EventReceiver.CODE.Ok;
                this.eventReceiver.message = responsedMsg;
            }

            // to EventReceiver
            Log_QL.Debug("Response message. " + responsedMsg);

            // An SMMessage runs itself with the detached receiver, which is null when no request
            // is waiting. Any other message is delivered to the receiver with code Ok.
            if (responsedMsg is SMMessage)
            {
                EventReceiver er = this.eventReceiver;
                this.eventReceiver = null;
                (responsedMsg as SMMessage).run(er);
            }
            else
            {
                if (this.eventReceiver != null)
                {
                    EventReceiver er = this.eventReceiver;
                    this.eventReceiver = null;
                    er.Send();
                }
            }
        }
        #endregion Response Handler
    }
}
