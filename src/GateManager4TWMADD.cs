/*
 * Sets up login for a further channel. Init reads the group's settings into ScopeHolder like the
 * other gate managers, but it never reads needCheckAcc, and it stores the uuid field as app_ver.
 * It registers product, purchase, customer-service, community-page, finish-notice, force-update
 * and player-info listeners with AbstractGame, calling StartLogin between them. When the finish
 * notice arrives, OnShowFinish hands login to the scene's QUASANIAManager by opening its login
 * panel.
 */
using System;

using UnityEngine;
using UJNet;
using static AbstractGameDefine;

public class GateManager4TWMADD : GateEntry
{
	private string gateUrl = "http://bl.91.gamegate.example/";
	private string appName = "sg_add";
	private readonly static int LK_LOGIN_GATE = -105;
	private readonly static int LK_LOGIN_ACCOUNT = -100;
	private NetClient client;
	private bool inited = false;

	private string license = "first";
	private string url = "";

	private string channel = "twmadd";
	private string uuid = "1a4c8f2b-6f21-44bb-8b3d-a63fc0e65c15";

	private QUASANIAManager quasaniaMgr;

	bool needCheckAcc = true;

	void Awake()
	{
		DontDestroyOnLoad (this.gameObject);
	}

	public override void CheckAccount (bool check)
	{
		needCheckAcc = check;
	}

	public override void Init()
	{
		string group = ScopeHolder.globalAttr["current_stype"];

		AbstractGame.SetChannelUuid(ScopeHolder.globalAttr[String.Format("{0}.uuid", group)]);
		appName = ScopeHolder.globalAttr[String.Format("{0}.appName", group)];
		channel = ScopeHolder.globalAttr[String.Format("{0}.channel", group)];
		gateUrl = ScopeHolder.globalAttr[String.Format("{0}.gateUrl", group)];
		// In debug mode test_gate_url replaces the group's gate URL, even when it is empty.
		if (ScopeHolder.globalAttr["debug"].Equals(Boolean.TrueString))
		{
			gateUrl = ScopeHolder.globalAttr["test_gate_url"];
		}

		UnityEngine.Debug.Log(String.Format("======//Channel Info: {0}/{1}/{2}/{3}//======", 
			group, appName, channel, uuid));

		ScopeHolder.attr["session_id"] = "-1";
		AbstractGame.SetGameUuid("-1");
		ScopeHolder.attr["http_svr_url"] = gateUrl;
		ScopeHolder.attr["app_name"] = appName;
		// app_ver takes the uuid field here, not the channel uuid set above.
		ScopeHolder.attr["app_ver"] = uuid;
		ScopeHolder.attr["app_channel"] = channel;

		AbstractGame.AddRequestProductListener(new OnRequestProductDelegate(RequestProduct));
		AbstractGame.AddRequestPurchaseItemListener(new OnRequestPurchaseItemDelegate(RequestPurchaseItem));
		AbstractGame.AddRequestCustomerListener(new OnRequestCustomerServiceDelegate(RequestCustomer));
		AbstractGame.AddRequestCummunityPageListener(new OnRequestCummunityPageServiceDelegate(RequestCummunityPage));
		AbstractGame.AddFinishNoticeListener(new OnFinishNoticeDelegate(OnShowFinish));
		// StartLogin runs after the finish-notice listener is registered, so OnShowFinish is in
		// place; the force-update and player-info listeners are added afterwards.
		AbstractGame.StartLogin();
		AbstractGame.AddForceUpdateListener(new OnForceUpdateDelegate(OnForceUpdate));
		AbstractGame.AddPlayerInfoLoadedListener(new OnPlayerInfoLoadedDelegate(OnPlayerInfoLoaded));
	}

	void RequestCustomer()
	{
	}

	void RequestCummunityPage(string inviteCode)
	{
	}

	void RequestProduct()
	{
	}

	void RequestPurchaseItem(string prodId, int price, long prid, string orderId, string productName, string exData = "")
	{
	}

	void OnShowFinish()
	{
		// FindObjectOfType returns null when the scene has no QUASANIAManager; its login panel is
		// opened with true.
		quasaniaMgr = GameObject.FindObjectOfType(typeof(QUASANIAManager)) as QUASANIAManager;
		quasaniaMgr.OpenLogin(true);
	}

	void OnPlayerInfoLoaded(IPlayerInfo info)
	{
	}

	public void OnForceUpdate(string url)
	{
		Application.OpenURL(url);
	}

	public string GetUniqLid()
	{
		// Returns the current game uuid, which Init sets to "-1".
		return AbstractGame.GetGameUuid();
	}
}
