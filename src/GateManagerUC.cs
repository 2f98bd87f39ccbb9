/*
 * Declares a GateEntry subclass for another channel with login result constants, the gate and
 * account request keys, default channel settings, and fields for the network client and its init
 * and check flags.
 */
using UJNet;
using UnityEngine;

public class GateManagerUC : GateEntry
{
	public const int UC_LOGIN_EXIT = -600;

	public const int UC_LOGIN_SUCCESS = 0;

	public const int UC_NO_INIT = -10;

	private static readonly int LK_LOGIN_GATE = -105;
	
	private static readonly int LK_LOGIN_ACCOUNT = -100;
	
	private string gateUrl = "http://gate-b.example/";
	
	private string appName = "sg_add";
	
	private string channel = "UC";
	
	private string url = "";
	
	private string license = "first";
	
	private int cpId = 0;
	
	private int gameId = 0;
	
	private int serverId = 0;
	
	private NetClient client;

	private bool inited;

	private bool needCheckAcc = true;
}
