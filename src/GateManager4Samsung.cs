/*
 * Runs the account login for another channel through the same WSAccMgr callback chain as
 * GateManager. Init reads the group's settings into ScopeHolder, registers the finish-notice and
 * force-update listeners, and starts login. OnShowFinish attaches OnInit, which attaches OnLogin,
 * which may attach OnCheckTicket. LoginFinished saves the user and sets the game uuid to
 * "ACC-WS-<id>" with no device id prefix, then opens the server selector. After
 * CheckAccount(false), Init instead calls AbstractGame.LoginApp once and returns.
 */
using System;

using UnityEngine;
using UJNet.Data;

using static AbstractGameDefine;

public class GateManager4Samsung : GateEntry
{
	private static bool playSplash = false;

	private string gateUrl = "http://bl.add.gamegate.example/";
	private string appName = "sg_add";
	private readonly static int LK_LOGIN_GATE = -105;
	private readonly static int LK_LOGIN_ACCOUNT = -100;
	private bool inited = false;
	private bool running = true;

	private string title;

	private string channel = "samsung";
	private string[] buttonLater = new string[2];

	private WSAccMgr accMgr;
	private static string[] customConfig = null;
	
	bool needCheckAcc = true;

	/// <summary>
	/// Keeps this object across scene loads, because registered callbacks point back to it.
	/// </summary>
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
		// A false flag skips setup for one call: it sets account id -1, calls LoginApp, and then
		// returns the flag to true.
		if(needCheckAcc == false)
		{
            ScopeHolder.attr["account_id"] = -1;
            AbstractGame.LoginApp();
            needCheckAcc = true;
			return;
		}
		
		string group = ScopeHolder.globalAttr["current_stype"];
            AbstractGame.SetChannelUuid(ScopeHolder.globalAttr[String.Format("{0}.uuid", group)]);
            appName = ScopeHolder.globalAttr[String.Format("{0}.appName", group)];
            channel = ScopeHolder.globalAttr[String.Format("{0}.channel", group)];
            gateUrl = ScopeHolder.globalAttr[String.Format("{0}.gateUrl", group)];
	        // Here test_gate_url wins only when debug is on and the value is non-empty.
	        if(ScopeHolder.globalAttr["debug"].Equals(Boolean.TrueString) &&
	                !String.IsNullOrEmpty(ScopeHolder.globalAttr["test_gate_url"]))
	        {
	        	gateUrl = ScopeHolder.globalAttr["test_gate_url"];
	        }
	        
			UnityEngine.Debug.Log(String.Format("======//Channel Info: {0}/{1}/{2}/{3}//======", 
				group, appName, channel, AbstractGame.GetChannelUuid()));
		
		// Session id and game uuid start at "-1" until LoginFinished sets the uuid; app_ver
		// carries the channel uuid.
		ScopeHolder.attr["session_id"] = "-1";
		AbstractGame.SetGameUuid("-1");
		ScopeHolder.attr["http_svr_url"] = gateUrl;
		ScopeHolder.attr["app_name"] = appName;
		ScopeHolder.attr["app_ver"] = AbstractGame.GetChannelUuid();
		ScopeHolder.attr["app_channel"] = channel;
		
		AbstractGame.AddFinishNoticeListener(new OnFinishNoticeDelegate(OnShowFinish));
		AbstractGame.StartLogin();
        AbstractGame.AddForceUpdateListener(new OnForceUpdateDelegate(OnForceUpdate));

	}
	
	void OnShowFinish()
	{
		// FindObjectOfType returns null when no WSAccMgr exists. OnInit is attached before Init so
		// that the completion arrives here.
		accMgr = GameObject.FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
		accMgr.OnInit = OnInit;
		accMgr.Init();
	}
	
	public void OnInit()
	{
		Debug.Log("GateManager4Samsung OnInit()- begin");
    	accMgr.OnLogin = OnLogin;
    	accMgr.Login(0, false);
    	Debug.Log("GateManager4Samsung OnInit()- end");
    }
    
        void OnLogin(int resultType, string code, string message)
    {
		// Results -1 and -2 only show the message, and OnLogin stays attached for the next
		// attempt.
		if (resultType == -1 || resultType == -2)
		{
			TipBoxCtrl.Instance.Show (message);
			return;
		}

		Debug.Log("// acc info " + accMgr.dranenexUser);

    	accMgr.OnLogin = null;
    	
    	// Result 0 attaches OnCheckTicket first. It then opens the panel for login type 2, checks
    	// unbound users with type 0, checks stored mail and password with type 3, and otherwise
    	// opens the panel.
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

		// Result 1 closes the panel and finishes login with no ticket check.
		if (resultType == 1)
    	{
    		WSAccountPanel aCtrl = GameObject.FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
    		aCtrl.Dismiss();
			LoginFinished();
    	}
    }
    
    void OnCheckTicket(int resultType, string code, string message)
    {
    	// Result -1 shows the message with OnOpenLogin as the tip-box handler.
    	if (resultType == -1)
		{
			TipBoxCtrl.Instance.Show (message, new CommonUtil.UIEventHandler(OnOpenLogin), null, ChangeUIEventArgs.Empty);
			return;
		}
		
		if (resultType == -2)
		{
			// With curLoginType 3 a -2 opens the login panel straight away; other types show the
			// message first.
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
    		// Result 0 attaches this handler again, checks unbound users with type 0, and shows
    		// the panel to bound users.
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
    	// Clears the password held by accMgr, then shows the login panel with false.
    	accMgr.ClearPassword();
    	WSAccountPanel aCtrl = GameObject.FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
    	aCtrl.OpenLogin(false);
    }

    void LoginFinished()
    {
    	if (accMgr.SelfAccount())
    	{
    		accMgr.dranenexUser._dranenex_SelfAccount = 1;
    	} else
    	{
    		accMgr.dranenexUser._dranenex_SelfAccount = 0;
    	}
    	DranenexUser.SaveDranenexUserToPlayerPrefs(accMgr.dranenexUser);
			
		// Writes the device id record with macAddr when none exists. An old-edition record is
		// written again with an empty key only for the same account id.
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
		
		// For example, account 42 gives a game uuid of "ACC-WS-42".
		AbstractGame.SetGameUuid(string.Format("ACC-WS-{0}", accMgr.dranenexUser._dranenex_id));
		Debug.Log(" WS Account login ok, uin " + AbstractGame.GetGameUuid());
		AbstractGame.ShowServerSelector();
    }

    public string GetUniqLid()
    {
        return AbstractGame.GetGameUuid();
    }

    void OnResponse(int cmd, UJObject param)
    {
        // Only a null payload gets a response here, which is to log the command; non-null replies
        // are ignored.
        if (param == null)
        {
            UnityEngine.Debug.Log("Response Error.Class GateManager4Samsung cmd:" + cmd);
        }
	}
    
    public void OnForceUpdate(string url)
    {
        Application.OpenURL(url);
    }
}
