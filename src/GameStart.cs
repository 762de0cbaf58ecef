/*
 * Boots the client. Awake creates the GameManager singleton. Start pushes version numbers and the
 * login server endpoint into GameNetwork.Server, then waits for the resource version check. After
 * that it copies the database, initializes GameManager and loads the entry movie scene.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using LordeVia.AssetBundle;
using LordeVia.Common;

public class GameStart : MonoBehaviour
{
    public enum SERVER : byte
    {
        DEV = 0
        , BETA
        , GLOBLE
        , OTHER
    }
    /// <summary>
    /// Indexed by the SERVER value, so DEV, BETA and GLOBLE map to entries 0 to 2. OTHER has no
    /// entry and uses the separate fields instead.
    /// </summary>
    static readonly string[] definedServerIp = new string[] { "192.168.1.109", "192.168.1.109", "203.0.113.10" };
    static readonly int[] definedServerPort = new int[] { 2106, 7776, 2106 };
    public SERVER server;
    string loginServerIp = "192.168.1.109";
    int loginServerPort = 2106;
    public int serverVersionCode = 12;
    public int clientVersionCode = 1;
    public string clientVersion = "0.8.0.0";
    public GameStart()
    {

    }

    void Awake()
    {

        // Replaces the IP field from ServerPath. That value is only used when server is OTHER, and
        // the port keeps its field value.
        loginServerIp = ServerPath.ServerIp;
        Log_QL.Debug(" GameStart Awake!");
        GameManager.CreateInstance();
    }
    void Start()
    {
        GameNetwork.Server.clientVersion = clientVersion;
        GameNetwork.Server.versionCode = serverVersionCode;
        GameNetwork.Server.clientVersionCode = clientVersionCode;
        if (server == SERVER.OTHER)
        {
            GameNetwork.Server.loginServerIp = loginServerIp;
            GameNetwork.Server.loginServerPort = loginServerPort;
        }
        else
        {
            GameNetwork.Server.loginServerIp = definedServerIp[(int)server];
            GameNetwork.Server.loginServerPort = definedServerPort[(int)server];
        }
        VersionControl.Instance.CheckHasNewResource(() =>
        {
            InitDatabase();
            GameManager.instance.Init();
            SceneManager.LoadScene("entryMovie");
        });
    }

    void InitDatabase()
    {
        // Copies the database out of the APK only when no copy exists in persistent storage. The
        // request is read synchronously by polling until it is done.
        if (!File.Exists(Application.persistentDataPath + "/dolDB.db"))
        {
            WWW www = new WWW("jar:file://" + Application.dataPath + "!/assets/" + "dolDB.db");
            while (!www.isDone) { }
            if (string.IsNullOrEmpty(www.error))
            {
                File.WriteAllBytes(Application.persistentDataPath + "/dolDB.db", www.bytes);
            }
        }
    }
}
