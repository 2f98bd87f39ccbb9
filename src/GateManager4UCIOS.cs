/*
 * Holds UC-channel login settings as fields: gate url, app name, channel, license starting as
 * "first", uuid, and the -105 gate and -100 account request tags.
 */
using UnityEngine;
using UJNet.Data;
using UJNet;
using static AbstractGameDefine;

public class GateManager4UCIOS : GateEntry
{
	private UJNet.NetClient client;
	bool inited = false;
	//change here
	private string gateUrl = "http://bl.91.gate.example/";
	private string appName = "sg_add";
	private string channel = "UC";
	private string url = "";
	private string license = "first";
	
	string uuid = "1a4c8f2b-6f21-44bb-8b3d-a63fc0e65c15";
	bool needCheckAcc = true;

	private static readonly int LK_LOGIN_GATE = -105;
	private static readonly int LK_LOGIN_ACCOUNT = -100;
}
