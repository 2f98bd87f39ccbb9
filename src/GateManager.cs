/*
 * Runs the client's login sequence. Init reads the channel settings for the current group from
 * ScopeHolder.globalAttr, fills the shared ScopeHolder.attr entries and registers AbstractGame
 * listeners before starting login. When the finish notice fires, OnShowFinish hands control to
 * WSAccMgr, whose OnInit, OnLogin and OnCheckTicket callbacks are attached one after another.
 * Those callbacks either check a ticket automatically, show the account panel or finish.
 * LoginFinished saves the account, builds the game uuid and opens the server selector. A separate
 * gate path sends request 105, reads the reply into ScopeHolder and turns network errors into
 * retry prompts keyed by LK_LOGIN_GATE or LK_LOGIN_ACCOUNT.
 */
using System;

using UnityEngine;
using UJNet;
using UJNet.Data;
using static AbstractGameDefine;

public class GateManager : GateEntry
{
	private string gateUrl = "http://bl.apl.gamegate.example/";
	private string appName = "sg_ipad";
	/// <summary>
	/// Request keys passed as the last argument of SendRequest and carried in retry prompts;
	/// OnHttpError and OnRetry compare against them to tell which request failed.
	/// </summary>
	private readonly static int LK_LOGIN_GATE = -105;
	private readonly static int LK_LOGIN_ACCOUNT = -100;
	private NetClient client;
	private bool inited = false;
	private bool running = true;

	private string title;
	private string license = "first";

	private string url;
	private WSAccMgr accMgr;
	private static bool playSplash = false;
	
	private string channel = "appstore";
	private string uuid = "1a4c8f2b-6f21-44bb-8b3d-a63fc0e65c15";

	/// <summary>
	/// Localized update-dialog labels filled by LoadButtonText: index 0 is the "now" button, which
	/// opens url, and index 1 is the "later" button, which continues with LoginAccount.
	/// </summary>
	private string[] buttonLater = new string[2];

	/// <summary>
	/// When false, the next Init skips all channel and listener setup, then sets this back to true,
	/// so only one Init call is affected.
	/// </summary>
	bool needCheckAcc = true;
	void Awake()
	{
		// Keeps this object across scene loads, because AbstractGame, WSAccMgr and tip boxes call
		// back into it after the scene changes.
		DontDestroyOnLoad (this.gameObject);
	}

	public override void CheckAccount (bool check)
	{
		needCheckAcc = check;
	}
	
	public override void Init()
	{
		// The labels are loaded before any reply can ask for an update dialog.
		LoadButtonText();
		client = UJNetManager.Instance.Client;
		if (needCheckAcc == false)
		{
			// Account id -1 means no account yet; this shortcut returns before the channel setup
			// below.
			ScopeHolder.attr["account_id"] = -1;
			LoginAccount();
			needCheckAcc = true;
			return;
		}

		// The group name picks the keys read below, so for a group "x" the gate URL comes from
		// "x.gateUrl" and the channel from "x.channel".
		string group = ScopeHolder.globalAttr["current_stype"];

            AbstractGame.SetChannelUuid(ScopeHolder.globalAttr[String.Format("{0}.uuid", group)]);
            appName = ScopeHolder.globalAttr[String.Format("{0}.appName", group)];
            channel = ScopeHolder.globalAttr[String.Format("{0}.channel", group)];
            gateUrl = ScopeHolder.globalAttr[String.Format("{0}.gateUrl", group)];
            // In debug mode test_gate_url replaces the group's gate URL.
            if (ScopeHolder.globalAttr["debug"].Equals(Boolean.TrueString))
	        {
	        	gateUrl = ScopeHolder.globalAttr["test_gate_url"];
	        }
	        
			UnityEngine.Debug.Log(String.Format("======//Channel Info: {0}/{1}/{2}/{3}//======", 
				group, appName, channel, uuid));
		
		// Session id and game uuid start at "-1"; LoginGate_Itnl and LoginFinished overwrite them
		// later.
		ScopeHolder.attr["session_id"] = "-1";
		AbstractGame.SetGameUuid("-1");
		ScopeHolder.attr["http_svr_url"] = gateUrl;
		Debug.Log("gateUrl------------->>>>> : " + gateUrl);
		ScopeHolder.attr["app_name"] = appName;
		// app_ver carries the channel uuid set above.
		ScopeHolder.attr["app_ver"] = AbstractGame.GetChannelUuid();
		ScopeHolder.attr["app_channel"] = channel;
		
		// The finish-notice listener is registered before StartLogin; OnShowFinish is where the
		// account flow begins.
		AbstractGame.AddFinishNoticeListener(new OnFinishNoticeDelegate(OnShowFinish));
		AbstractGame.StartLogin();
        AbstractGame.AddForceUpdateListener(new OnForceUpdateDelegate(OnForceUpdate));

	}

	void OnShowFinish()
	{
		// FindObjectOfType returns null when the scene has no WSAccMgr. OnInit is attached before
		// Init so that the completion reaches this class.
		accMgr = GameObject.FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
		accMgr.OnInit = OnInit;
		accMgr.Init();
	}

	public void OnForceUpdate(string url)
	{
		Application.OpenURL(url);
	}
    
    void OnInit()
    {
    	// OnLogin is attached before Login is called, so the login result comes back to this
    	// class.
    	accMgr.OnLogin = OnLogin;
    	accMgr.Login(0, false);
    	
    }

    void OnLogin(int resultType, string code, string message)
    {
		// Results -1 and -2 only show the message and keep this handler attached.
		if (resultType == -1 || resultType == -2)
		{
			TipBoxCtrl.Instance.Show (message);
			return;
		}
		
		Debug.Log("// acc info " + accMgr.dranenexUser);
		Debug.LogWarning("===========resultType:" + resultType.ToString());
		
    	// Detaches this handler after a result that is not a failure, so later Login results do
    	// not reach it again.
    	accMgr.OnLogin = null;
    	
    	// OnCheckTicket is attached before any CheckTicket call. The branches then run in order:
    	// login type 2 opens the panel with true; an unbound user (isbind 0) is checked with type
    	// 0 and no credentials; stored mail and password are checked with type 3; anyone else gets
    	// the panel with false.
    	if (resultType == 0)
    	{
    		accMgr.OnCheckTicket = OnCheckTicket;
			if (accMgr.dranenexUser._dranenex_login_type == 2) //user come from linkaccount / forgotpassword
			{
	        	WSAccountPanel aCtrl = GameObject.FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
				aCtrl.OpenLogin(true);

			} else if (accMgr.dranenexUser._dranenex_isbind == 0) {
    			accMgr.CheckTicket(0, null, null, false);
    			
    		} else if (!String.IsNullOrEmpty(accMgr.dranenexUser._dranenex_wsmail) && !String.IsNullOrEmpty(accMgr.dranenexUser._dranenex_wsPassword))
    		{
    			accMgr.CheckTicket(3, accMgr.dranenexUser._dranenex_wsmail, accMgr.dranenexUser._dranenex_wsPassword, false);
    		} else
    		{
        		WSAccountPanel aCtrl = GameObject.FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
				aCtrl.OpenLogin(false);
    		}
    	}

		// Result 1 closes the account panel and finishes login without any ticket check.
		if (resultType == 1)
    	{
    		WSAccountPanel aCtrl = GameObject.FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
    		aCtrl.Dismiss();
			LoginFinished();
    	}
    }
    
    void OnCheckTicket(int resultType, string code, string message)
    {
    	// Result -1 shows the message with OnOpenLogin as its handler, so the tip box can bring
    	// back the login panel.
    	if (resultType == -1)
		{
			TipBoxCtrl.Instance.Show (message, new CommonUtil.UIEventHandler(OnOpenLogin), null, ChangeUIEventArgs.Empty);
			return;
		}
		
		if (resultType == -2)
		{
			// When curLoginType is 3, a -2 skips the message and opens the login panel at once;
			// any other type shows the message first.
			if (accMgr.curLoginType == 3)
			{
				OnOpenLogin(null, ChangeUIEventArgs.Empty);
				return;
			}
			
			TipBoxCtrl.Instance.Show (message, new CommonUtil.UIEventHandler(OnOpenLogin), null, ChangeUIEventArgs.Empty);
			return;

		}
    	
    	if (resultType == 0)
    	{
    		// Result 0 attaches this handler again. Unbound users get another type 0 check; bound
    		// users get the login panel.
    		accMgr.OnCheckTicket = OnCheckTicket;
    		
    		if (accMgr.dranenexUser._dranenex_isbind == 0)
    		{
    			accMgr.CheckTicket(0, null, null, false);
    		} else
    		{
	        	WSAccountPanel aCtrl = GameObject.FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
				aCtrl.OpenLogin(false);
    		}
    	}
    	
    	if (resultType == 1)
    	{
    		WSAccountPanel aCtrl = GameObject.FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
    		aCtrl.Dismiss();
    		
			LoginFinished();
    	}
    }

    void OnOpenLogin(object sender, ChangeUIEventArgs args)
    {
    	// Clears the password held by accMgr before showing the login panel with false.
    	accMgr.ClearPassword();
    	WSAccountPanel aCtrl = GameObject.FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
    	aCtrl.OpenLogin(false);
    }

    void LoginFinished()
    {
    	// Stores SelfAccount() as 1 or 0 on the user before the user is saved to PlayerPrefs.
    	if (accMgr.SelfAccount())
    	{
    		accMgr.dranenexUser._dranenex_SelfAccount = 1;
    	} else
    	{
    		accMgr.dranenexUser._dranenex_SelfAccount = 0;
    	}
    	DranenexUser.SaveDranenexUserToPlayerPrefs(accMgr.dranenexUser);
			
		// With no stored device id record, one is written using macAddr. An existing old-edition
		// record is written again with an empty key, but only when its account id matches the
		// current user.
		if (!DranenexUser.ExistsAndroidDranenexId())
		{
			DranenexUser.SaveAndroidDranenexId(accMgr.dranenexUser, accMgr.macAddr);
		} else
		{
			if (DranenexUser.isOldEditionAndroidDranenexId())
			{
				DranenexUser user = DranenexUser.LoadAndroidDranenexId("");
				if (user != null && accMgr.dranenexUser._dranenex_id == user._dranenex_id)
				{
					DranenexUser.SaveAndroidDranenexId(accMgr.dranenexUser, "");
				}
			}
		}
		
		// The game uuid becomes "<old lid>|ACC-WS-<account id>"; for example, device id "abc" and
		// account 42 give "abc|ACC-WS-42".
		AbstractGame.SetGameUuid(string.Format("{0}|ACC-WS-{1}", GetOldUniqLid(), accMgr.dranenexUser._dranenex_id));
		Debug.Log(" WS Account login ok, uin " + AbstractGame.GetGameUuid());
		AbstractGame.ShowServerSelector();
    }
    
	public void OnVersionErrorCallBack(object sender, ChangeUIEventArgs args)
    {
        Debug.Log("---------------------------------->>>quit game GateManager line 193<<<-----------------------------");
		
        // Tip-box handler that closes the application.
        Application.Quit();
        
    }

    void LoginGate()
    {
    	// Sends request 105 with the current game uuid as seid, plus client info; the reply goes
    	// through OnResponse to LoginGate_Itnl.
    	UJObject param = UJObject.NewInstance();
        param.PutUtfString("seid", GetUniqLid());
        param.PutUJObject("clinfo", CommonUtil.GetClientInfo());
        client.SendRequest(null, 105, param, false, LK_LOGIN_GATE);
		UnityEngine.Debug.LogWarning("client send 105");
    }

    void LoginAccount()
    {
		UnityEngine.Debug.LogWarning("client send 100");
    }

    /// <summary>
    /// Returns the current game uuid: "-1" right after Init, then the gate's lid, or test_uid in
    /// debug.
    /// </summary>
    public string GetUniqLid()
    {
        return AbstractGame.GetGameUuid();
    }

    public string GetOldUniqLid()
    {
        string lid = "";
        // A debug build with a non-empty test_uid uses that value. Otherwise the Unity device
        // identifier is used, and an empty one is returned after a warning.
        if (ScopeHolder.globalAttr["debug"].Equals(Boolean.TrueString) &&
	                !String.IsNullOrEmpty(ScopeHolder.globalAttr["test_uid"]))
	        {
	        	lid = ScopeHolder.globalAttr["test_uid"];
	        } else
	        {
					lid = SystemInfo.deviceUniqueIdentifier;
				if (String.IsNullOrEmpty(lid))
				{
					UnityEngine.Debug.LogWarning(" Null lid on platform" + Application.platform);
				}
	        }
	    return lid;
    }

    void OnResponse(int cmd, UJObject param)
    {
        // A null payload is logged and dropped. Command 100 goes to Login_Account_Itnl, 105 goes
        // to LoginGate_Itnl, and other commands are ignored.
        if (param == null)
        {
            UnityEngine.Debug.Log("Response Error.Class GateManager. cmd:" + cmd);
            return;
        }

        if (cmd == 100)
        {
            Login_Account_Itnl(param);
            return;
        }

        if (cmd == 105)
        {
            LoginGate_Itnl(param);
        }
    }

    void Login_Account_Itnl(UJObject param)
    {
        // The redeem flag and server time are stored, and OnResponseLoaded runs, for every state
        // before the state is examined.
        int state = param.GetInt("state");

        int redeemEnabled = param.GetInt("redeemenabled");
        
        AbstractGame.RedeemEnabled = redeemEnabled;
        
        var serverTime = Convert.ToDouble(param.GetLong("svrtime"));
        
        AbstractGame.ServerTime = (long)serverTime;
        
        UnityEngine.Debug.Log("server time: " + serverTime + "/" + state);
        
        AbstractGame.OnResponseLoaded();
        
	        // State -1 marks a new account: it sets three per-user first-run flags to 1 and hides
	        // the loading panel. It then falls through checks that none match.
	        if (state == -1)
	        {
	            AbstractGame.OnNewAccountLogined();
	            
	            PlayerPrefs.SetInt(CommonUtil.GetPrefKey("uid-{0}.undo_war_guide"), 1);
	            PlayerPrefs.SetInt(CommonUtil.GetPrefKey("uid-{0}.help_show_city"), 1);
	            PlayerPrefs.SetInt(CommonUtil.GetPrefKey("uid-{0}.FirstEnterSGame"), 1);
	            
	            LevelLoadCtrl.Instance.HidePanel();
	        }
        
	        if (state == 1)
	        {
		            // State 1 registers the loaded listener before LoadPlayerInfo and then stores
		            // the account id from "aid".
		            long accountId = param.GetLong("aid");
						AbstractGame.AddPlayerInfoLoadedListener(new OnPlayerInfoLoadedDelegate(loaded));
	                    AbstractGame.LoadPlayerInfo(false);
	                ScopeHolder.attr["account_id"] = accountId;
		        return;
	        }
	        
	        if (state == -2)
	        {
				TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
				return;
	        }
		
	        if (state == 2)
	        {
	            // State 2 keeps url and license and offers the two-button dialog; state 3 offers
	            // only the "now" button. In both, url is what TwoButtonClick opens.
	            url = param.GetUtfString("url");

	            var msg = param.GetUtfString("msg");
	           
	            license = param.GetUtfString("license");
	            
	            ShowUpdateLater(msg);
				return;
	        }
	
	        if (state == 3)
	        {	
	            url = param.GetUtfString("url");

	            var msg = param.GetUtfString("msg");

	            ShowUpdateNow(msg);
	        }
    }

    void LoginGate_Itnl(UJObject param)
    {
        var state = param.GetInt("state");
        
        // Any state other than 1 shows the message with a retry that carries LK_LOGIN_GATE, so
        // OnRetry sends the gate request again.
        if (state != 1)
        {
        	
        	TipBoxCtrl.Instance.Show(param.GetUtfString("msg"), new CommonUtil.UIEventHandler(OnRetry), this, new ChangeUIEventArgs(LK_LOGIN_GATE));
        	return;
        }
    	
        var lid = param.GetUtfString("lid");
        
        var gateUrl = param.GetUtfString("rdurl");
        
        var svrid = param.GetUtfString("svrid");

		Debug.Log("after gate " + lid);
        ScopeHolder.attr["svrid"] = svrid;
        
        // The gate's lid becomes the game uuid, unless a debug build with test_uid overrides it
        // below.
        AbstractGame.SetGameUuid(lid);
        
        // The "rdurl" value replaces gateUrl in http_svr_url, and the account id is reset to -1.
        ScopeHolder.attr["http_svr_url"] = gateUrl;
        ScopeHolder.attr["account_id"] = -1;
        
        if (Boolean.TrueString.Equals(ScopeHolder.globalAttr["debug"]) &&
	                !String.IsNullOrEmpty(ScopeHolder.globalAttr["test_uid"]))
        {
            AbstractGame.SetGameUuid(ScopeHolder.globalAttr["test_uid"]);
        }
        
        // A session id saved under the per-user jid key is reused; when none is stored, session_id
        // keeps the "-1" from Init.
        var jid = PlayerPrefs.GetString(CommonUtil.GetPrefKey("uid-{0}.pref_key_jid"));
        
        if (!String.IsNullOrEmpty(jid))
        {
            ScopeHolder.attr["session_id"] = jid;
        }
        

        LoginAccount();
    }

    void TwoButtonClick(string alert)
    {
        // Matches the clicked label text, not an index. If both labels are equal, only the first
        // branch runs; any other text does nothing.
        if (alert.Equals(buttonLater[0]))
        {
            Application.OpenURL(url);
            return;
        }

        if (alert.Equals(buttonLater[1]))
        {
            LoginAccount();
        }
    }

    void ShowTwoBtnWindow(string title, string message, string[] buttons)
    {
    }

    void ShowOneBtnWindow(string title, string message, string button)
    {
    }

    void ShowUpdateNow(string message)
    {
        ShowOneBtnWindow(title, message, buttonLater[0]);
    }

    void ShowUpdateLater(string message)
    {
        ShowTwoBtnWindow(title, message, buttonLater);
		Debug.Log("ShowTwoBtnWindow (title, message, buttonLater);");
    }

    void LoadButtonText()
    {
        // These keys supply both button labels and the title shared by the two update dialogs.
        buttonLater[0] = I18NManager.Instance.GetProp("version.update.button.now");
        buttonLater[1] = I18NManager.Instance.GetProp("version.update.button.latter");
        title = I18NManager.Instance.GetProp("version.update.title");
    }

    void OnHttpError(Exception e, int lk)
    {
        // Only failures of the gate or account requests are handled. Timeouts, connection-type
        // failures and other web exceptions each show their own localized message with a retry
        // under the same key. Other exceptions show the raw message with no retry.
        if (lk != LK_LOGIN_GATE && lk != LK_LOGIN_ACCOUNT)
        {
            return;
        }

        if (e is System.Net.WebException)
        {
            var we = (System.Net.WebException)e;
            if (we.Status == System.Net.WebExceptionStatus.Timeout)
            {
				TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.timeout"), new CommonUtil.UIEventHandler(OnRetry), this, new ChangeUIEventArgs(lk));
				return;
            }

            if (we.Status == System.Net.WebExceptionStatus.ConnectFailure
                || we.Status == System.Net.WebExceptionStatus.NameResolutionFailure
                || we.Status == System.Net.WebExceptionStatus.ProtocolError)
            {
                UnityEngine.Debug.LogWarning("web exception " + we.Message);
                TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.connectFailure"), new CommonUtil.UIEventHandler(OnRetry), this, new ChangeUIEventArgs(lk));
				return;
            }
            
            UnityEngine.Debug.LogWarning("web exception " + we.Message);
            TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.webExecption"), new CommonUtil.UIEventHandler(OnRetry), this, new ChangeUIEventArgs(lk));
            return;
        }

        TipBoxCtrl.Instance.Show(e.Message);
    }

    void OnRetry(object sender, ChangeUIEventArgs args)
    {
        // Sends again the request that matches args.Id; an unknown id does nothing.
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
