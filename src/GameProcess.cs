/*
 * Value types declared outside any namespace: an online config record, a server choice, a sign-in
 * request that pairs credentials with an EventReceiver, and two two-valued modes.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using LordeVia;
using LordeVia.Common;
using GameNetwork;
using Data;
using PersistentData;
using Random = UnityEngine.Random;

public struct OnlineConfig
{
    // 启动器版本码
    public int clientVersionCode;
    // 是否剔除
    public bool excludeZero;
    // 是否地址自定义
    public bool customServer;
    // ip
    public string loginIp;
    public int loginPort;
    // url
    public string noticeUrl;
    public string downloadUrl;
}
/// <summary>
/// SERVER members have no explicit values, so they number 0 to 3 in declaration order, and
/// inserting one renumbers every member after it.
/// </summary>
public enum SERVER
{
    IP_127_0_0_1,
    IP_192_168_1_109,
    IP_119_29_103_118,
    OTHER
}

public struct SigninRequestInfo
{
    public string username;
    public string password;
    public EventReceiver receiver;
}

public enum VSMODE
{
    PVP = 0,
    PVE = 1
}

public enum RowType
{
    ForeRow = 0,
    BehindRow = 1
}
