// Stands in for the game's login server and game server, which are not available: a plain server on 127.0.0.1
// that speaks the client's wire format (u16 size, u16 id, payload; one request and one reply per connection,
// SMInit first on the login port, SMKey first on the game port) and keeps every account's state in memory.
// Tests and the example start it in-process; Program runs it from the command line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    public partial class StandInServer : IDisposable
    {
        public const int DefaultLoginPort = 2106;
        public const int DefaultGamePort = 7776;
        public const int DefaultServerVersion = 12;

        // The one game server the login server lists.
        public const byte ServerId = 1;
        public const string ServerName = "本地服务器";

        private readonly int _loginPortSetting;
        private readonly int _gamePortSetting;
        private readonly GameData _data;
        private readonly object _lock = new object();
        private readonly Dictionary<int, Account> _accounts = new Dictionary<int, Account>();
        private readonly Dictionary<string, Account> _accountsByKey = new Dictionary<string, Account>();
        private TcpListener _loginListener;
        private TcpListener _gameListener;
        private volatile bool _running;
        private int _nextUid = 100000;  // card and rune uids, one series for every account

        public int LoginPort { get; private set; }
        public int GamePort { get; private set; }
        public int ServerVersion { get; private set; }

        // database: the path of dolDB.db, the path of dolDB.sql, or the SQL text. Port 0 picks a free port.
        public StandInServer(string database, int loginPort = DefaultLoginPort, int gamePort = DefaultGamePort, int serverVersion = DefaultServerVersion)
        {
            _data = new GameData(database);
            _loginPortSetting = loginPort;
            _gamePortSetting = gamePort;
            ServerVersion = serverVersion;
        }

        public void Start()
        {
            _loginListener = new TcpListener(IPAddress.Loopback, _loginPortSetting);
            _gameListener = new TcpListener(IPAddress.Loopback, _gamePortSetting);
            _loginListener.Start();
            _gameListener.Start();
            LoginPort = ((IPEndPoint)_loginListener.LocalEndpoint).Port;
            GamePort = ((IPEndPoint)_gameListener.LocalEndpoint).Port;
            _running = true;
            new Thread(() => Accept(_loginListener, true)) { IsBackground = true, Name = "login server" }.Start();
            new Thread(() => Accept(_gameListener, false)) { IsBackground = true, Name = "game server" }.Start();
        }

        public void Stop()
        {
            _running = false;
            if (_loginListener != null)
            {
                _loginListener.Stop();
                _gameListener.Stop();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        // For tests: puts an account in a state that long play would leave (a card at its top level, no stones left),
        // under the lock the requests take. The client sees it when it next enters the game.
        public void ChangeAccount(int accountId, Action<Account> change)
        {
            lock (_lock)
            {
                change(_accounts[accountId]);
            }
        }

        private void Accept(TcpListener listener, bool login)
        {
            while (_running)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                new Thread(() => Serve(client, login)) { IsBackground = true }.Start();
            }
        }

        // One connection: the greeting, one request, one reply, then the client closes.
        private void Serve(TcpClient client, bool login)
        {
            using (client)
            {
                try
                {
                    client.ReceiveTimeout = 30000;
                    NetworkStream stream = client.GetStream();
                    int initSession = Random.Shared.Next(1, int.MaxValue);
                    Msg greeting = login
                        ? new Msg(0, Build(w => { w.Write(initSession); w.Write(1); }))    // SMInit
                        : new Msg(1, Build(w => w.Write(ServerVersion)));                  // SMKey
                    Write(stream, greeting);
                    byte[] head = ReadExactly(stream, 4);
                    if (head == null)
                    {
                        return;
                    }
                    int size = BitConverter.ToUInt16(head, 0);
                    ushort id = BitConverter.ToUInt16(head, 2);
                    byte[] payload = ReadExactly(stream, size - 4);
                    if (payload == null)
                    {
                        return;
                    }
                    Msg reply;
                    lock (_lock)
                    {
                        try
                        {
                            reply = login ? LoginRequest(id, payload, initSession) : GameRequest(id, payload);
                        }
                        catch (Exception e)
                        {
                            // A request the stand-in cannot read (or a fault of its own): a plain error reply.
                            Console.Error.WriteLine("GameServer: request " + id + " failed: " + e.Message);
                            reply = new Msg(login ? (ushort)1 : (ushort)2, login ? new byte[] { 1 } : new byte[0]);  // SMLoginFail / SMServerError
                        }
                    }
                    Write(stream, reply);
                    client.Client.Shutdown(SocketShutdown.Send);
                    while (stream.Read(head, 0, head.Length) > 0)
                    {
                    }
                }
                catch (Exception)
                {
                    // the client went away
                }
            }
        }

        private static byte[] ReadExactly(NetworkStream stream, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n == 0)
                {
                    return null;
                }
                read += n;
            }
            return buffer;
        }

        // A frame goes out in one write: the client decodes only the first frame of what it reads.
        private static void Write(NetworkStream stream, Msg msg)
        {
            byte[] frame = new byte[msg.body.Length + 4];
            BitConverter.GetBytes((ushort)frame.Length).CopyTo(frame, 0);
            BitConverter.GetBytes(msg.id).CopyTo(frame, 2);
            msg.body.CopyTo(frame, 4);
            stream.Write(frame, 0, frame.Length);
        }

        private struct Msg
        {
            public ushort id;
            public byte[] body;

            public Msg(ushort id, byte[] body)
            {
                this.id = id;
                this.body = body;
            }
        }

        // Strings of the login and game replies are UTF-16LE ended by a zero char, as TCPMessage.readS reads them.
        private static byte[] Build(Action<BinaryWriter> body)
        {
            MemoryStream mem = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(mem, Encoding.Unicode);
            body(writer);
            writer.Flush();
            return mem.ToArray();
        }

        private static void Str(BinaryWriter w, string s)
        {
            foreach (char c in s)
            {
                w.Write(c);
            }
            w.Write('\0');
        }

        // The user and password fields of the login requests: 16 bytes of UTF-8, zero-padded.
        private static string Field(BinaryReader r)
        {
            return Encoding.UTF8.GetString(r.ReadBytes(16)).TrimEnd('\0');
        }

        private Account NewAccount(string key, string password)
        {
            Account a = new Account { id = _accounts.Count + 1, password = password };
            a.mails.Add(new Account.Mail
            {
                id = a.nextMailId++,
                title = "欢迎",
                content = "欢迎来到游戏！附上一份见面礼。",
                itemKind = 1,
                itemId = 0,
                itemCount = WelcomeGold
            });
            _accounts[a.id] = a;
            _accountsByKey[key] = a;
            return a;
        }

        private void ServerEntry(BinaryWriter w)
        {
            w.Write(ServerId);
            w.Write(new byte[] { 127, 0, 0, 1 });
            w.Write(GamePort);
            w.Write((byte)1);   // status: open
            Str(w, ServerName);
        }

        private Msg LoginRequest(ushort id, byte[] payload, int initSession)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(payload), Encoding.UTF8);
            if (id == 32)       // CMServerInfo
            {
                return new Msg(16, Build(w => { Str(w, ""); w.Write((byte)1); ServerEntry(w); }));
            }
            if (r.ReadInt32() != initSession)
            {
                return new Msg(1, new byte[] { 1 });    // SMLoginFail: SYSTEM_ERROR
            }
            Account a;
            switch (id)
            {
                case 33:        // CMLoginRequest: device id, user and password, or a third-party id
                    int type = r.ReadByte();
                    string key;
                    string password = null;
                    if (type == 0)
                    {
                        key = "device:" + new string(r.ReadChars(r.ReadByte()));
                    }
                    else if (type == 1)
                    {
                        key = "user:" + Field(r);
                        password = Field(r);
                    }
                    else
                    {
                        key = "third:" + type + ":" + r.ReadInt64();
                    }
                    if (!_accountsByKey.TryGetValue(key, out a))
                    {
                        a = NewAccount(key, password);
                    }
                    else if (type == 1 && a.password != password)     // a bound device or third-party id has none
                    {
                        return new Msg(17, Build(w => { w.Write((byte)1); w.Write(1); }));  // SMLoginResponse: failed
                    }
                    a.session = Random.Shared.Next(1, int.MaxValue);
                    return new Msg(17, Build(w =>
                    {
                        w.Write((byte)0);
                        w.Write(0);
                        Str(w, "");
                        w.Write(a.session);
                        w.Write((byte)type);
                        w.Write(a.id);
                        w.Write(ServerId);
                        w.Write((byte)1);
                        ServerEntry(w);
                    }));
                case 5:         // CMServerList
                    return new Msg(4, Build(w => { w.Write((byte)1); ServerEntry(w); }));
                case 35:        // CMSignin
                    string user = Field(r);
                    string pw = Field(r);
                    byte signin = 0;
                    if (user.Length == 0)
                    {
                        signin = 4;     // ERR_USERID_INVALID
                    }
                    else if (_accountsByKey.ContainsKey("user:" + user))
                    {
                        signin = 3;     // ERR_ACCOUNT_ALREADY_EXIST
                    }
                    else
                    {
                        NewAccount("user:" + user, pw);
                    }
                    return new Msg(19, new byte[] { signin });
                case 36:        // CMThirdPartyBindRequest: the third-party id logs in to this account from now on
                    int bindType = r.ReadByte();
                    string bindKey = "third:" + bindType + ":" + r.ReadInt64();
                    if (!_accounts.TryGetValue(r.ReadInt32(), out a) || a.session != r.ReadInt32())
                    {
                        return new Msg(20, new byte[] { 1 });
                    }
                    if (_accountsByKey.ContainsKey(bindKey))
                    {
                        return new Msg(20, new byte[] { 3 });
                    }
                    _accountsByKey[bindKey] = a;
                    return new Msg(20, new byte[] { 0 });
                case 37:        // Login.CMEnterGame: the login session is checked, a game session handed out
                case 38:        // CMQueueCheck: there is no queue, so it answers as an enter
                    ushort answer = id == 37 ? (ushort)21 : (ushort)22;
                    if (!_accounts.TryGetValue(r.ReadInt32(), out a) || a.session != r.ReadInt32())
                    {
                        return new Msg(1, new byte[] { 0 });    // SMLoginFail: the session has expired
                    }
                    if (id == 37 && r.ReadByte() != ServerId)
                    {
                        return new Msg(answer, new byte[] { 8 });   // SERVER_DOWN
                    }
                    a.session = Random.Shared.Next(1, int.MaxValue);
                    return new Msg(answer, Build(w => { w.Write((byte)0); w.Write(ServerId); w.Write(a.session); }));
                case 39:        // CMQueueCancel
                    return new Msg(23, new byte[] { 23 });      // NOT_IN_QUEUE
                case 34:        // CMLogoutRequest
                    return new Msg(18, new byte[] { 0 });
            }
            return new Msg(1, new byte[] { 1 });
        }
    }
}
