/*
 * Holds dangleadd-channel login settings as fields: gate url, app name sg_dangle, channel, license
 * starting as "first", uuid, and the -105 gate and -100 account request tags.
 */
using UnityEngine;
using UJNet.Data;
using UJNet;
using static AbstractGameDefine;

public class GateManagerDangLe : GateEntry
{
    private UJNet.NetClient client;
    //change here
    private string gateUrl = "http://bl.add.gate.example/";
    private string appName = "sg_dangle";
    private string channel = "dangleadd";
    private string license = "first";
    string uuid = "1a4c8f2b-6f21-44bb-8b3d-a63fc0e65c15";
    private string url = "";
    bool needCheckAcc = true;

    private static readonly int LK_LOGIN_GATE = -105;
    private static readonly int LK_LOGIN_ACCOUNT = -100;
}
