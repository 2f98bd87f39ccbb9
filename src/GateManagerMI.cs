/*
 * Holds MI-channel login fields: status codes for exit (-600), login success (0) and not
 * initialized (-10), gate url, app name, channel, license starting as "first", zeroed cp, game and
 * server ids, and the -105 gate and -100 account request tags.
 */
using UnityEngine;
using UJNet.Data;
using UJNet;
using static AbstractGameDefine;

public class GateManagerMI : GateEntry
{
    #region 成员变量

    /// <summary>
    /// 退出
    /// </summary>
    public const int UC_LOGIN_EXIT = -600;
    /// <summary>
    /// 登录成功
    /// </summary>
    public const int UC_LOGIN_SUCCESS = 0;
    /// <summary>
    /// 未初始化
    /// </summary>
    public const int UC_NO_INIT = -10;

    private UJNet.NetClient client;
    bool inited = false;
    //发布时修改为正式版本
    private string gateUrl = "http://bl.91.gate.example/";
    private string appName = "sg_add";
    private string channel = "MI";
    private string url = "";
    private string license = "first";

    private int cpId = 0;
    private int gameId = 0;
    private int serverId = 0;

    bool needCheckAcc = true;

    private static readonly int LK_LOGIN_GATE = -105;
    private static readonly int LK_LOGIN_ACCOUNT = -100;

    #endregion
}
