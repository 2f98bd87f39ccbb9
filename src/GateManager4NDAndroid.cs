/*
 * Holds defaults for another GateEntry channel: gate URL, app name, channel, uuid and app
 * settings. It uses the same -105 and -100 request keys as GateManager, plus public update-status
 * codes from 0 to 6 that leave out 2.
 */
using UJNet;

public class GateManager4NDAndroid : GateEntry
{
	private string gateUrl = "http://bl.91.gamegate.example/";
	private string appName = "sg_add";
	private readonly static int LK_LOGIN_GATE = -105;
	private readonly static int LK_LOGIN_ACCOUNT = -100;
	private NetClient client;
	private bool inited = false;

	private string license = "first";

	 
	private static bool isTest = false;
	private static string testAuthKey = "";
	
	private string channel = "netdragon";
	private string uuid = "1a4c8f2b-6f21-44bb-8b3d-a63fc0e65c15";
	
	private int appId = 0;
	private string appKey = "YOUR_APP_KEY";
	
	public const int UPDATESTATUS_NONE = 0;
	public const int UPDATESTATUS_UNMOUNTED_SDCARD = 1;
	public const int UPDATESTATUS_CANCEL_UPDATE = 3;
	public const int UPDATESTATUS_CHECK_FAILURE = 4;
	public const int UPDATESTATUS_FORCES_LOADING = 5;
	public const int UPDATESTATUS_RECOMMEND_LOADING = 6;

	bool isInit91SDK = false;

	bool needCheckAcc = true;
}
