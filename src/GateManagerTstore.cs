/*
 * Runs the gate login for another store channel through a WSAccMgr component. Init loads the
 * channel settings as GateManagerPP does, then starts the account manager. The manager's OnInit,
 * OnLogin and OnCheckTicket callbacks are attached in turn as each step answers. Depending on the
 * returned login type and bind state, the player is checked anonymously, with a saved mail and
 * password, or through the WSAccountPanel. A finished login reaches LoginFinished, after which the
 * gate (105) and account (100) requests and their retries run as in GateManagerPP.
 */
using System;
using System.Net;
using UJNet;
using UJNet.Data;
using UnityEngine;
using static AbstractGameDefine;

/// <summary>
/// Gate login for the T store channel: the WSAccMgr login or ticket check yields a dranenex id, sent
/// to the gate as "ACC-WS-{id}", followed by the account login.
/// </summary>
public class GateManagerTstore : GateEntry
{
	/// <summary>
	/// Request keys for SendRequest; OnHttpError gets them back and they are reused as retry ids.
	/// -105 is the gate login and -100 the account login.
	/// </summary>
	private static readonly int LK_LOGIN_GATE = -105;
	
	private static readonly int LK_LOGIN_ACCOUNT = -100;
	
	/// <summary>
	/// Defaults that Init replaces from the config of the current stype on the full path.
	/// </summary>
	private string gateUrl = "http://gate-a.example/";
	
	private string appName = "sg_add";
	
	private string channel = "tstore";
	
	private string license = "first";
	
	private string uuid = "YOUR_APP_UUID";
	
	private NetClient client;
	
	private string[] buttonLater = new string[2];

	private bool inited;

	private bool needCheckAcc = true;
	
	private string title;
	
	private string url;
	
	private static bool playSplash = false;

	private bool running = true;
	
	/// <summary>
	/// Found in Init; every later callback reads the logged-in user from it.
	/// </summary>
	private WSAccMgr accMgr;
	
	void Awake()
	{
		DontDestroyOnLoad(this.gameObject);
	}
	
	public override void CheckAccount(bool check)
	{
		this.needCheckAcc = check;
	}

	public override void Init () {
		client = UJNetManager.Instance.Client;
		client.AddResponseListener(new NetClient.OnResponseDelegate(OnResponse));
		client.OnHttpError = null;
		client.AddHttpErrorListener(new NetClient.OnHttpErrorDelegate(OnHttpError));
		// Quick path: skips the channel login and sends the account login with the current
		// req_auth_key, then re-arms the full check for the next Init.
		if(!needCheckAcc){
			ScopeHolder.attr["account_id"] = -1;
			LoginAccount();
			needCheckAcc = true;
		}else{
            string stype = ScopeHolder.globalAttr["current_stype"];
            uuid = ScopeHolder.globalAttr[string.Format("{0}.uuid", stype)];
            appName = ScopeHolder.globalAttr[string.Format("{0}.appName", stype)];
            channel = ScopeHolder.globalAttr[string.Format("{0}.channel", stype)];
            gateUrl = ScopeHolder.globalAttr[string.Format("{0}.gateUrl", stype)];
			Debug.Log(string.Format("current gateUrl is {0},current channel is {1},current appName is {2}",gateUrl,channel,appName));
			// When the debug flag equals "True", the test gate URL replaces the configured one.
			if (ScopeHolder.globalAttr["debug"].Equals(bool.TrueString))
			{
				gateUrl = ScopeHolder.globalAttr["test_gate_url"];
			}
			Debug.Log(string.Format(
					"======//Channel Info: {0}/{1}/{2}/{3}//======",
					stype, appName, channel, uuid));
			
			// Seeds session_id and req_auth_key as "-1" until the channel login and gate replace
			// them; uuid is stored as app_ver.
			ScopeHolder.attr["session_id"] = "-1";
			ScopeHolder.attr["req_auth_key"] = "-1";
			ScopeHolder.attr["http_svr_url"] = gateUrl;
			ScopeHolder.attr["app_name"] = appName;
			ScopeHolder.attr["app_ver"] = uuid;
			ScopeHolder.attr["app_channel"] = channel;
            LevelLoadCtrl.Instance.ShowPanel();
            // A WSAccMgr must be present in the scene. OnInit is attached before Init is called so
            // the login can start once the manager reports it is ready.
            accMgr = FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
            accMgr.OnInit = OnInit;
            accMgr.Init();
		}
	}
	
	private void OnInit(){
		
		Debug.Log("hello i'm tom now call on init");
		// The result of Login(0, false) comes back in OnLogin.
		accMgr.OnLogin = OnLogin;
		accMgr.Login(0, false);
	}
	
	/// <summary>
	/// Results -1 and -2 show the message and stop, leaving OnLogin attached. For any other result
	/// OnLogin is detached first: result 0 arms OnCheckTicket and picks the next check, and result
	/// 1 closes the panel and finishes the login.
	/// </summary>
	private void OnLogin(int resultType, string code, string message){
		Debug.Log(string.Format("resultType:{0},code:{1},message:{2}", resultType, code, message));

		if(resultType == -1 || resultType == -2){
			TipBoxCtrl.Instance.Show(message);
			return;
		}
		
		Debug.Log("// acc info "+accMgr.dranenexUser+"");

		accMgr.OnLogin = null;
		if(resultType == 0){
			accMgr.OnCheckTicket = OnCheckTicket;
			//根据dranenex_login_type设定的值判断当前已经成功登陆的账号登陆方式，如果是第三方登录方式(0代表匿名,1代表本平台的账户),则弹出显示本平台账号的界面
			if(accMgr.dranenexUser._dranenex_login_type == 2){
				WSAccountPanel panel = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
				Debug.Log("open acc panel wahaha");
				panel.OpenLogin(true);
			}else{
				// An unbound user gets ticket check 0 with no credentials. A bound user with both
				// a saved mail and a saved password gets check 3 with them. Anyone else must sign
				// in through the panel.
				if(accMgr.dranenexUser._dranenex_isbind == 0){
					accMgr.CheckTicket(0, null, null);
				}else{
					if(!string.IsNullOrEmpty(accMgr.dranenexUser._dranenex_wsmail) &&
					   !string.IsNullOrEmpty(accMgr.dranenexUser._dranenex_wsPassword)){
						accMgr.CheckTicket(3, accMgr.dranenexUser._dranenex_wsmail, accMgr.dranenexUser._dranenex_wsPassword);
					}else{
						WSAccountPanel panel = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
						panel.OpenLogin();
					}
				}
			}
		}
	
		if(resultType == 1){
			WSAccountPanel panel = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
			panel.Dismiss();
			LoginFinished();
		}

	}

	/// <summary>
	/// Result -1 shows the message, then the login panel. Result -2 opens the panel at once when
	/// curLoginType is 3, otherwise after a message. Result 0 re-checks by bind state, and result 1
	/// finishes the login.
	/// </summary>
	private void OnCheckTicket(int resultType, string code, string message){
		if(resultType == -1){
			TipBoxCtrl.Instance.Show(message, new CommonUtil.UIEventHandler(OnOpenLogin),null);
		}else if(resultType == -2){
			if(accMgr.curLoginType == 3){
				OnOpenLogin(null, ChangeUIEventArgs.Empty);
			}else{
				TipBoxCtrl.Instance.Show(message, new CommonUtil.UIEventHandler(OnOpenLogin),null);
			}
		}
		
		if(resultType == 0)
		{
			accMgr.OnCheckTicket = OnCheckTicket;
			if(accMgr.dranenexUser._dranenex_isbind == 0){
				accMgr.CheckTicket(0, null, null);
			}else{
				WSAccountPanel panel = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
				panel.OpenLogin();
			}
		}
		
		if(resultType == 1){
			WSAccountPanel panel = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
			panel.Dismiss();
			LoginFinished();
		}
	}
	
	/// <summary>
	/// Serves as the tip-box confirm handler and as the direct path after a failed check; the
	/// password is cleared before the panel opens.
	/// </summary>
	private void OnOpenLogin(object sender, ChangeUIEventArgs args){
		accMgr.ClearPassword();
		WSAccountPanel panel = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
		panel.OpenLogin();
	}

	/// <summary>
	/// Only finished logins reach here. The user is saved first, then the gate login starts with
	/// the dranenex id.
	/// </summary>
	private void LoginFinished(){
		// The 1/0 flag is set before the user is written to PlayerPrefs, so the saved record
		// carries it.
		if(accMgr.SelfAccount())
			accMgr.dranenexUser._dranenex_SelfAccount = 1;
		else
			accMgr.dranenexUser._dranenex_SelfAccount = 0;
		
		DranenexUser.SaveDranenexUserToPlayerPrefs(accMgr.dranenexUser);
		
		//根据手机保存一个授权文件,避免删除应用程序导致用户名丢失
		if(!DranenexUser.ExistsAndroidDranenexId()){
			DranenexUser.SaveAndroidDranenexId(accMgr.dranenexUser, accMgr.macAddr);
		}else if(DranenexUser.isOldEditionAndroidDranenexId()){
			DranenexUser oldAndroidDranenexId = DranenexUser.LoadAndroidDranenexId();
			if(oldAndroidDranenexId != null && accMgr.dranenexUser._dranenex_id == oldAndroidDranenexId._dranenex_id)
				DranenexUser.SaveAndroidDranenexId(accMgr.dranenexUser);
		}
		
		// For example, dranenex id 987 gives req_auth_key "ACC-WS-987".
		string uin = string.Format("ACC-WS-{0}", accMgr.dranenexUser._dranenex_id);
		
		ScopeHolder.attr["req_auth_key"] = uin;
        Debug.Log(" WS Account login ok, uin " + ScopeHolder.attr["req_auth_key"]);
		this.LoginGate();
	}

	/// <summary>
	/// Gate login, command 105, with seid set to the "ACC-WS-" key from LoginFinished; the reply
	/// goes to LoginGate_Itnl.
	/// </summary>
	private void LoginGate () {
		UJObject obj = UJObject.NewInstance();
		obj.PutUtfString("seid", this.GetUniqLid());
		obj.PutUJObject("clinfo", CommonUtil.GetClientInfo());
		client.SendRequest(null, 105, obj, false, GateManagerTstore.LK_LOGIN_GATE);
	}
	
	/// <summary>
	/// Account login, command 100, sending the current req_auth_key as lid; after the gate step
	/// that value is the gate's lid.
	/// </summary>
	private void LoginAccount () {
		UJObject obj = UJObject.NewInstance();
		obj.PutUtfString("lid", (string)ScopeHolder.attr["req_auth_key"]);
		obj.PutUtfString("license", this.license);
		obj.PutUtfString("uuid", this.uuid);
		obj.PutUJObject("clinfo", CommonUtil.GetClientInfo());
		this.client.SendRequest(null, 100, obj, false, GateManagerTstore.LK_LOGIN_ACCOUNT);
	}

	public string GetUniqLid(){
		return (string)ScopeHolder.attr["req_auth_key"];
	}

	/// <summary>
	/// A null reply shows an error tip and stops; only commands 100 and 105 are handled.
	/// </summary>
	private void OnResponse (int cmd, UJObject param) {
		if (param == null) {
			TipBoxCtrl.Instance.Show("Response Error.Class GateManagerTstore .cmd:" + cmd);
			return;
		}
		if(cmd == 100){
			this.Login_Account_Itnl(param);
		}else if(cmd == 105){
			this.LoginGate_Itnl(param);
		}
	}

	/// <summary>
	/// Redeem flag and server time are stored before OnResponseLoaded. Then state -1 marks a new
	/// account, 1 an existing one, -2 a server message, and any other state does nothing.
	/// </summary>
	private void Login_Account_Itnl(UJObject param){
		int state = param.GetInt("state");
		int redeemEnabled = param.GetInt("redeemenabled");
		
		AbstractGame.RedeemEnabled = redeemEnabled;
		
		double serverTime = Convert.ToDouble(param.GetLong("svrtime"));
		AbstractGame.ServerTime = (long)serverTime;
		Debug.Log("server time: " + serverTime +"/"+ state);
		
		AbstractGame.OnResponseLoaded();
		if(state == -1){
			AbstractGame.OnNewAccountLogined();
			
			PlayerPrefs.SetInt(CommonUtil.GetPrefKey("uid-{0}.undo_war_guide"), 1);
			PlayerPrefs.SetInt(CommonUtil.GetPrefKey("uid-{0}.help_show_city"), 1);
			PlayerPrefs.SetInt(CommonUtil.GetPrefKey("uid-{0}.FirstEnterSGame"), 1);
			LevelLoadCtrl.Instance.HidePanel();
			
		}else if(state == 1){
			
			// The listener is added before LoadPlayerInfo starts so loaded receives the
			// completion; account_id then takes aid.
			long aid = param.GetLong("aid");
			AbstractGame.AddPlayerInfoLoadedListener(loaded);
			AbstractGame.LoadPlayerInfo();
			
			ScopeHolder.attr["account_id"] = aid;
			
		}else if(state == -2){
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
			
		}
	}

	/// <summary>
	/// A state other than 1 shows the message with a retry keyed to LK_LOGIN_GATE, which resends
	/// LoginGate.
	/// </summary>
	private void LoginGate_Itnl(UJObject param){
		int state = param.GetInt("state");
		if(state !=	1){
			TipBoxCtrl.Instance.Show(param.GetUtfString("msg"), new CommonUtil.UIEventHandler(OnRetry), this, new ChangeUIEventArgs(LK_LOGIN_GATE));
			return;
		}
		
		string lid = param.GetUtfString ("lid");
		
		string rdUrl = param.GetUtfString("rdurl");
		string svrId = param.GetUtfString("svrid");
		
		Debug.Log ("after gate " + lid);
		// The gate's lid replaces the "ACC-WS-" key, rdurl replaces the gate URL, and account_id
		// goes back to -1 until the account login returns aid. In debug, a non-empty test_uid then
		// overrides the lid.
		ScopeHolder.attr["svrid"] = svrId;
		ScopeHolder.attr["req_auth_key"] = lid;
		ScopeHolder.attr["http_svr_url"] = rdUrl;
		ScopeHolder.attr["account_id"] = -1;
		if (ScopeHolder.globalAttr["debug"].Equals(bool.TrueString))
		{
			if (!string.IsNullOrEmpty(ScopeHolder.globalAttr["test_uid"]))
			{
				ScopeHolder.attr["req_auth_key"] = ScopeHolder.globalAttr["test_uid"];
			}
		}
		
		// A saved jid becomes session_id; without one, session_id keeps the "-1" set in Init.
		string jid = PlayerPrefs.GetString(CommonUtil.GetPrefKey("uid-{0}.pref_key_jid"));
		if(!string.IsNullOrEmpty(jid)){
			ScopeHolder.attr["session_id"] = jid;
		}
		LoginAccount();
	}

	/// <summary>
	/// Only gate and account failures are handled. Every WebException status gets a retry prompt
	/// with the same key, e.g. a timeout with lk -105 retries LoginGate. Other exception types show
	/// their message with no retry.
	/// </summary>
	void OnHttpError(Exception e, int lk)
	{
		if(lk == LK_LOGIN_GATE || lk == LK_LOGIN_ACCOUNT){
			if(e is WebException){
				WebException webEx = (WebException)e;
				if(webEx.Status == WebExceptionStatus.Timeout){
					TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.timeout"), new CommonUtil.UIEventHandler(OnRetry), this, new ChangeUIEventArgs(lk));
				}else if(webEx.Status == WebExceptionStatus.ConnectFailure){
					Debug.LogWarning("web exception " + webEx.Message);
					TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.connectFailure"), new CommonUtil.UIEventHandler(OnRetry), this, new ChangeUIEventArgs(lk));
				}else if(webEx.Status == WebExceptionStatus.NameResolutionFailure){
					Debug.LogWarning("web exception " + webEx.Message);
					TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.connectFailure"), new CommonUtil.UIEventHandler(OnRetry), this, new ChangeUIEventArgs(lk));
				}else if(webEx.Status == WebExceptionStatus.ProtocolError){
					Debug.LogWarning("web exception " + webEx.Message);
					TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.connectFailure"), new CommonUtil.UIEventHandler(OnRetry), this, new ChangeUIEventArgs(lk));
				}
				else{
					Debug.LogWarning("web exception " + webEx.Message);
					TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.webExecption"), new CommonUtil.UIEventHandler(OnRetry), this, new ChangeUIEventArgs(lk));
				}
			}else{
				TipBoxCtrl.Instance.Show(e.Message);
			}
		}
	}
	
	/// <summary>
	/// Repeats the step named by args.Id; the keys differ, so at most one request is sent per call.
	/// </summary>
	private void OnRetry(object sender, ChangeUIEventArgs args){
		if(args.Id == LK_LOGIN_GATE){
			LoginGate();
		}
		if(args.Id == LK_LOGIN_ACCOUNT){
			LoginAccount();
		}
	}
}
