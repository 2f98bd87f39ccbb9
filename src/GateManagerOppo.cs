/*
 * Holds one channel's gate settings for a GateEntry component, with the same kinds of fields as
 * the other manager (URL, app name, channel, credentials, token command, login codes, flags), but
 * with no singleton accessor.
 */
using UnityEngine;
using UJNet;

/************************************************************************
OPPO渠道GateManager 管理器的实现文件。
************************************************************************/

public class GateManagerOppo : GateEntry
{
    private NetClient client;

    private string gateUrl = "http://bl.add.gamegate.example/";
	private string appName = "sg_oppo";

	private string channel = "oppoadd";
	private string license = "first";
	private string uuid = "YOUR_APP_UUID";
	private string Appkey = "YOUR_APP_KEY";
	private string AppSecret = "YOUR_APP_SECRET";
	private string APPId = "YOUR_APP_ID";

    private static readonly int CMD_C2G_TOKEN = 1099;		// 发送token验证
    private static readonly int LK_LOGIN_GATE = -105;
	private static readonly int LK_LOGIN_ACCOUNT = -100;	
	private bool needCheckAcc = true;
	private bool switchAccount = false;
}
