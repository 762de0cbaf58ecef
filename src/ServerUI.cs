using UnityEngine;
using GameNetwork;

/// <summary>
/// The game server of the login scene: the last one played (or the first) from the login server's list,
/// shown in the child label "serverName".
/// </summary>
public class ServerUI : MonoBehaviour
{
    public Server.ServerInfo curServerInfo;

    void UpdateData()
    {
        Server.ServerInfo[] servers = Server.instance.servers;
        int index = Server.instance.lastServerIndex;
        curServerInfo = servers[index >= 0 ? index : 0];
        ShowServerInfo();
    }

    /// <summary>
    /// The list was refreshed: the chosen server's status may have changed.
    /// </summary>
    void RefreshServerInfo()
    {
        Server.ServerInfo[] servers = Server.instance.servers;
        for (int i = 0; i < servers.Length; i++)
        {
            if (servers[i].serverId == curServerInfo.serverId)
            {
                curServerInfo = servers[i];
                ShowServerInfo();
                return;
            }
        }
        UpdateData();
    }

    void ShowServerInfo()
    {
        UILabel[] labels = GetComponentsInChildren<UILabel>();
        for (int i = 0; i < labels.Length; i++)
        {
            if (labels[i].name == "serverName")
            {
                labels[i].text = curServerInfo.serverName;
            }
        }
    }
}
