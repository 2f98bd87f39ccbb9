/*
 * Holds one channel's gate settings for a GateEntry component: gate URL, app name, channel and
 * credential fields, a token-verification command code, two negative login codes, and
 * account-check and account-switch flags. Instance() provides lazy singleton access.
 */
using UnityEngine;
using UJNet;

/************************************************************************
华为渠道GateManager 管理器的实现文件。

		添加本机控制  public static GateManagerHUAWEI Instance()
************************************************************************/

public class GateManagerHUAWEI : GateEntry
{
    private NetClient client;

	public static GateManagerHUAWEI gateManagerHuaWei;

	/// <summary>
	/// 单利实体
	/// </summary>
	public static GateManagerHUAWEI Instance()
	{
		// Created on first call by adding the component to a new GameObject; since the field is
		// public, clearing it makes the next call build another object.
		if(null == gateManagerHuaWei)
		{
            gateManagerHuaWei = new GameObject("GateManagerHUAWEI").AddComponent<GateManagerHUAWEI>();
		}
		return gateManagerHuaWei;
	}

    private string gateUrl = "http://bl.add.gamegate.example/";
	private string appName = "sg_huawei";

	private string channel = "huaweiadd";
	private string license = "first";
	private string uuid = "YOUR_APP_UUID";
	private string Appkey = "YOUR_APP_KEY";
	private string AppSecret = "YOUR_APP_SECRET";
	private string APPId = "YOUR_APP_ID";
	private bool needCheckAcc = true;

	private static readonly int CMD_C2G_TOKEN = 1099;		// 发送token验证

	private static readonly int LK_LOGIN_GATE = -105;
	private static readonly int LK_LOGIN_ACCOUNT = -100;	
	private bool switchAccount = false;
}
