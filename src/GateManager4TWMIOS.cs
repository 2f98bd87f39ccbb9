/*
 * Drives the twmios login chain. Init wires network and game hooks and seeds scope attributes, and
 * the closing notice opens the QUASANIA login. That login's user id becomes the game uuid sent to
 * the gate (command 105), and the gate reply's lid, server id and resource url feed the account
 * login (command 100). OnResponse routes replies by command id, while HTTP errors on either
 * request show a tip whose retry resends the request named by its negative tag. The account
 * reply's state picks new-account setup, player-info loading, a ban message or an update prompt.
 * ScopeHolder.attr and AbstractGame's game uuid carry state between these steps.
 */
using UnityEngine;
using System;
using UJNet.Data;
using UJNet;
using static AbstractGameDefine;

/// <summary>
/// Login gate for the twmios channel. It registers network and game hooks, sends the gate request,
/// and stores the returned ids in scope and in the QUASANIAManager user.
/// </summary>
public class GateManager4TWMIOS : GateEntry
{
	bool inited = false;
	private UJNet.NetClient client;
	private string title;
	private string url;
	private WSAccMgr accMgr;
	private QUASANIAManager quasaniaMgr;
	
	private void Awake()
	{
		// Keeps the object alive across scene loads, since the network and game listeners it
		// registers point at its methods.
		DontDestroyOnLoad(gameObject);
	}
	
	public override void Init()
	{	
		LoadButtonText();
		client = UJNetManager.Instance.Client;
		client.AddResponseListener(OnResponse);
		client.OnHttpError = null;
		client.AddHttpErrorListener(OnHttpError);
		
		// When CheckAccount(false) was called, Init skips channel setup and the QUASANIA login and
		// sends only the account request with the current game uuid, then restores the flag so the
		// next Init takes the full path.
		if (!needCheckAcc)
		{
			ScopeHolder.attr["account_id"] = -1;
			LoginAccount();
			needCheckAcc = true;
			return;
		}
		
		// Channel settings come from keys prefixed by current_stype; with stype "x", the gate url
		// is read from "x.gateUrl", replacing the field default.
		String stype = ScopeHolder.globalAttr["current_stype"];
		AbstractGame.SetChannelUuid(ScopeHolder.globalAttr[String.Format("{0}.uuid", stype)]);
		appName = ScopeHolder.globalAttr[String.Format("{0}.appName", stype)];
		channel = ScopeHolder.globalAttr[String.Format("{0}.channel", stype)];
		gateUrl = ScopeHolder.globalAttr[String.Format("{0}.gateUrl", stype)];
		// Debug is compared to Boolean.TrueString ("True") with case-sensitive string Equals, so a
		// value of "true" keeps the channel gate url.
		if (ScopeHolder.globalAttr["debug"].Equals(Boolean.TrueString))
		{
			gateUrl = ScopeHolder.globalAttr["test_gate_url"];
		}
		
		Debug.Log(String.Format("======//Channel Info: {0}/{1}/{2}/{3}//======", stype, appName, channel, uuid));
		
		// Both ids start as "-1"; the game uuid is replaced by the QUASANIA user id and later by
		// the gate's lid, while session_id changes only if a stored jid exists.
		ScopeHolder.attr["session_id"]="-1";
		AbstractGame.SetGameUuid("-1");
		
		ScopeHolder.attr["http_svr_url"]=gateUrl;
		ScopeHolder.attr["app_name"]=appName;
		ScopeHolder.attr["app_ver"]=uuid;
		ScopeHolder.attr["app_channel"]=channel;

		AbstractGame.AddRequestProductListener(RequestProduct);
		AbstractGame.AddRequestPurchaseItemListener(RequestPurchaseItem);
		AbstractGame.AddRequestCustomerListener(RequestCustomer);
		AbstractGame.AddRequestCummunityPageListener(RequestCummunityPage);
		AbstractGame.AddFinishNoticeListener(OnShowFinish);
		
		AbstractGame.StartLogin();
		AbstractGame.AddForceUpdateListener (OnForceUpdate);
		AbstractGame.AddPlayerInfoLoadedListener(OnPlayerInfoLoaded);
		
	}
	
	
	private void RequestCustomer()
	{
		
	}
	
	private void RequestCummunityPage(string inviteCode)
	{
		
	}
	
	private void RequestProduct()
	{
	}
	
	private void RequestPurchaseItem(string prodId, int price, long prid, string orderId, string productName, string exData = "")
	{		
	}
		
	private void OnShowFinish()
	{
		// Looks up QUASANIAManager when the notice closes. LoginGate_Itnl writes into quasaniaMgr.user, so
		// this lookup has to happen before a gate reply is handled.
		quasaniaMgr = FindObjectOfType(typeof(QUASANIAManager)) as QUASANIAManager;
		quasaniaMgr.loginCallback = OnQuasaniaLogin;
		quasaniaMgr.OpenLogin(true);
	}

	/// <summary>
	/// The QUASANIA login's user id is the game uuid that the gate login sends as seid.
	/// </summary>
	private void OnQuasaniaLogin(bool success, string userId)
	{
		// A failed QUASANIA login sends no gate request, so the chain stops here.
		if (success)
		{
			AbstractGame.SetGameUuid(userId);
			LoginGate();
		}
	}
	
	private void OnPlayerInfoLoaded(IPlayerInfo info)
	{
	}
	
	public void OnForceUpdate(string url)
	{
		Application.OpenURL(url);
	}
     
	public override void CheckAccount(bool check)
	{
		needCheckAcc = check;
	}
	
    private void LoginGate()
    {
        UJObject param = UJObject.NewInstance();

        // seid carries the game uuid, which at this point is the QUASANIA user id set in
        // OnQuasaniaLogin.
        param.PutUtfString("seid", GetUniqLid());
		param.PutUJObject("clinfo", CommonUtil.GetClientInfo());
        // OnHttpError and OnRetry compare against this negative tag to tell which login request to
        // report and resend.
        client.SendRequest(null, 105, param, false, LK_LOGIN_GATE);
    }
	
    private void LoginAccount()
    {
        UJObject param = UJObject.NewInstance();
        // lid is the game uuid, which after a gate reply is its lid, or test_uid in debug; license
        // starts as "first" and is replaced by an optional-update reply.
        param.PutUtfString("lid", GetUniqLid());
        param.PutUtfString("license", license);
        param.PutUtfString("uuid", uuid);
        param.PutUJObject("clinfo", CommonUtil.GetClientInfo());
        client.SendRequest(null, 100, param, false, LK_LOGIN_ACCOUNT);
    }
    public string GetUniqLid()
    {
		Debug.Log("GateManager4TWMIOS GetUniqLid - " + AbstractGame.GetGameUuid());
        return AbstractGame.GetGameUuid();
    }
    private void OnResponse(int cmd, UJObject param)
    {
        // A null payload only shows a tip with the command id; no retry is offered and the login
        // chain stops there.
        if (param == null)
        {
            TipBoxCtrl.Instance.Show("Response Error.Class GateManager4TWMIOS cmd:" + cmd);
            return;
        }
		// Command ids match those sent: 100 is the account reply, 105 the gate reply, and any
		// other id is ignored.
		if(cmd != 100)
		{
			if (cmd == 105)
			{
				LoginGate_Itnl(param);
			}
		}
		else
		{
			Login_Account_Itnl(param);
		}
    }

    private void Login_Account_Itnl(UJObject param)
    {
		int state = param.GetInt("state");
		int redeemEnabled = param.GetInt("redeemenabled");
		AbstractGame.RedeemEnabled = redeemEnabled;
		double serverTime = Convert.ToDouble( param.GetLong("svrtime"));
		AbstractGame.ServerTime = (long)serverTime;
		Debug.Log("server time: " + serverTime + "/" + state);
		string serverId = param.GetUtfString("svrid");
		
		ScopeHolder.attr["svrid"] = serverId;


		// OnResponseLoaded runs for every state before the branches; states other than -1, 1, -2,
		// 2 and 3 do nothing further.
		AbstractGame.OnResponseLoaded();
		// State -1 is a new account: four per-account pref flags are set to 1 and the loading
		// panel is hidden.
		if (state == -1)
		{
			AbstractGame.OnNewAccountLogined();
			PlayerPrefs.SetInt(CommonUtil.GetPrefKey("uid-{0}.undo_war_guide"), 1);
			PlayerPrefs.SetInt(CommonUtil.GetPrefKey("uid-{0}.help_show_city"), 1);
			PlayerPrefs.SetInt(CommonUtil.GetPrefKey("uid-{0}.FirstEnterSGame"), 1);
			PlayerPrefs.SetInt(CommonUtil.GetPrefKey("quasania-acc-{0}-tip"), 1);
			LevelLoadCtrl.Instance.HidePanel();
		}
		else if (state == 1)
		{
			//login
			long accId = param.GetLong("aid");
			AbstractGame.AddPlayerInfoLoadedListener(loaded);
			AbstractGame.LoadPlayerInfo(false);
			ScopeHolder.attr["account_id"] = accId;
		}
		else if (state == -2)
		{
			//ban
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
		}
		else if (state == 2)
		{
			// State 2 is an optional update: url is kept for the update-now button, and the new
			// license is sent by the next LoginAccount.
			url = param.GetUtfString("url");
			string msg = param.GetUtfString("msg");
			
			license = param.GetUtfString("license");
			ShowUpdateLater(msg);
		}
		else if (state == 3)
		{
			//force
			url = param.GetUtfString("url");
			string msg = param.GetUtfString("msg");			
			ShowUpdateNow(msg);
		}
    }

    private void LoginGate_Itnl(UJObject param)
    {
        // Any state other than 1 shows the server message with a retry that resends the gate
        // request.
        int state = param.GetInt("state");
        if (state != 1)
        {
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"), OnRetry, this, new ChangeUIEventArgs(LK_LOGIN_GATE));
            return;
        }
		
        string lid = param.GetUtfString("lid");
        string resUrl = param.GetUtfString("rdurl");
        string serverId = param.GetUtfString("svrid");
		
		string muid = param.GetUtfString("muid");
		string gid = param.GetUtfString("gid");
		
		// Gate ids are copied into the QUASANIA user and saved before the scope changes: lid is
		// the user id, gid the bind id (bound only when non-empty), muid the uuid.
		quasaniaMgr.user.id = lid;
		quasaniaMgr.user.bindId = gid;
		quasaniaMgr.user.uuid = muid;
		quasaniaMgr.user.isbind = !string.IsNullOrEmpty(gid);
		// selfAcc holds only when muid is non-empty and equals the MD5 hex of udid.
		quasaniaMgr.user.selfAcc = !string.IsNullOrEmpty(muid) && CommonUtil.MD5Hex(udid).Equals(muid);
		QUASANIAUser.SaveQUASANIAUser(quasaniaMgr.GetLoginDataPath(), quasaniaMgr.user);
		
		Debug.Log("after gate " + lid + "//" + quasaniaMgr.user);
		
        ScopeHolder.attr["svrid"]=serverId;
        // From here the game uuid is the gate's lid, and later requests go to rdurl instead of the
        // gate url.
        AbstractGame.SetGameUuid(lid);
        ScopeHolder.attr["http_svr_url"]=resUrl;
        ScopeHolder.attr["account_id"]=-1;

		// The test_uid override comes after the save, so the stored QUASANIA user keeps the gate
		// lid while the account login sends test_uid.
		if (ScopeHolder.globalAttr["debug"].Equals(Boolean.TrueString) && !String.IsNullOrEmpty(ScopeHolder.globalAttr["test_uid"]))
		{
			AbstractGame.SetGameUuid(ScopeHolder.globalAttr["test_uid"]);
		}
		
        // session_id keeps its "-1" unless a jid was saved in prefs under this key.
        string jid = PlayerPrefs.GetString(CommonUtil.GetPrefKey("uid-{0}.pref_key_jid"));
        if (!string.IsNullOrEmpty(jid))
        {
		    ScopeHolder.attr["session_id"]=jid;
        }
        LoginAccount();
    }

	
	public void OnVersionErrorCallBack(object sender, ChangeUIEventArgs args)
	{
		Debug.Log("---------------------------------->>>quit game GateManager4TWMIOS line 242<<<-----------------------------");
		Application.Quit();
	}
	
	private static bool playSplash = false;
	private bool running = true;
	private string license = "first";
	
	/// <summary>
	/// Negative tags stay apart from the positive command ids 105 and 100, so error and retry
	/// handlers can tell which login request failed.
	/// </summary>
	private static readonly int LK_LOGIN_GATE = -105;
	private static readonly int LK_LOGIN_ACCOUNT = -100;
	
	string uuid = "1a4c8f2b-6f21-44bb-8b3d-a63fc0e65c15";
		
	/// <summary>
	/// Filled by LoadButtonText: index 0 holds the update-now label, index 1 the later label.
	/// </summary>
	private string[] buttonLater = new string[2];
	bool needCheckAcc = true;
	//change here
	private string gateUrl = "http://bl.apl.gate.example/";
	private string appName = "sg_ipad";
	private string channel = "twmios";
	
	private void TwoButtonClick(string alert)
	{
		// Buttons are matched by label text: the update-now label opens the stored url, the later
		// label continues with the account login.
		if (alert.Equals(buttonLater[0])) {
			Application.OpenURL (url);
		} else if (alert.Equals (buttonLater [1])) {
			LoginAccount ();

		}
	}
	
	private void ShowTwoBtnWindow(string title, string message, string[] buttons)
	{
	}
	
	private void ShowOneBtnWindow(string title, string message, string button)
	{
	}

	private void ShowUpdateNow(string message)
	{
		ShowOneBtnWindow(title, message, buttonLater[0]);
	}

	private void ShowUpdateLater (string message)
	{
		ShowTwoBtnWindow(title, message, buttonLater);
		Debug.Log ("ShowTwoBtnWindow (title, message, buttonLater);");
	}

	private void LoadButtonText()
    {
		buttonLater[0] = I18NManager.Instance.GetProp("version.update.button.now");
		buttonLater[1] = I18NManager.Instance.GetProp("version.update.button.latter");
		title = I18NManager.Instance.GetProp("version.update.title");
    }
	
		private void OnHttpError(Exception e, int lk)
		{
		
		// Errors from requests with other tags are ignored here.
		if (lk != LK_LOGIN_GATE && lk != LK_LOGIN_ACCOUNT)
		{
			return;
		}

        // Web exceptions get a localized tip whose retry carries the same tag, with separate
        // messages for timeouts, connection-level failures and other statuses; any other exception
        // shows its raw message with no retry.
        if (e is System.Net.WebException)
        {
            System.Net.WebException we = (System.Net.WebException)e;
            if (we.Status == System.Net.WebExceptionStatus.Timeout)
            {
				TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.timeout"), OnRetry, this, new ChangeUIEventArgs(lk));
            }
            else if (we.Status == System.Net.WebExceptionStatus.NameResolutionFailure
                    || we.Status == System.Net.WebExceptionStatus.ConnectFailure
                    || we.Status == System.Net.WebExceptionStatus.ProtocolError)
            {
                Debug.LogWarning("web exception " + we.Message);
				TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.connectFailure"), OnRetry, this, new ChangeUIEventArgs(lk));
            }
            else
            {
                Debug.LogWarning("web exception " + we.Message);
				TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.webExecption"), OnRetry, this, new ChangeUIEventArgs(lk));
            }
        }
        else
        {
            TipBoxCtrl.Instance.Show(e.Message);
        }
    }
	
    private void OnRetry(object sender, ChangeUIEventArgs args)
    {
        // Ids other than the two login tags resend nothing.
        if (args.Id == LK_LOGIN_GATE)
        {
            LoginGate();
        }
		
		if (args.Id == LK_LOGIN_ACCOUNT)
        {
            LoginAccount();
        }
	}
}
