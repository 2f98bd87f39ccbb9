/*
 * Runs the gate login for one store channel. Init copies the channel settings from
 * ScopeHolder.globalAttr into ScopeHolder.attr. A channel user id then becomes req_auth_key and is
 * sent to the gate as command 105; the id comes either from LoginCallBack or from a token the gate
 * exchanges in SendTokenToServer. The gate answer replaces req_auth_key with its own lid and
 * http_svr_url with a redirect URL, and the account login (command 100) then branches on new or
 * existing player. All replies pass through OnResponse, and HTTP failures of the gate and account
 * requests pass through OnHttpError, which offers a retry of the same step.
 */
using System;
using System.Collections.Generic;
using System.Net;
using UJNet;
using UJNet.Data;
using UnityEngine;

public class GateManagerPP : GateEntry
{
    /// <summary>
    /// Command id of the token exchange; OnResponse routes replies with this id to LoadGenPPid.
    /// </summary>
    private static readonly int CMD_C2G_TOKEN = 1099;

    /// <summary>
    /// Request keys given to SendRequest as its last argument; OnHttpError gets them back to tell
    /// which step failed, and they are reused as ChangeUIEventArgs ids so OnRetry knows which
    /// request to repeat. -105 marks the gate login.
    /// </summary>
    private static readonly int LK_LOGIN_GATE = -105;

    /// <summary>
    /// -100 marks the account login; it must differ from -105, or OnRetry would resend both
    /// requests.
    /// </summary>
    private static readonly int LK_LOGIN_ACCOUNT = -100;

    /// <summary>
    /// Default channel settings; when Init runs the full setup it overwrites gateUrl, appName,
    /// channel and uuid from the config of the current stype, while license is always sent as it
    /// stands.
    /// </summary>
    private string gateUrl = "http://gate-a.example/";

    private string appName = "sg_ios";

    private string channel = "ppios";

    private string license = "first";

    private string uuid = "YOUR_APP_UUID";

    private NetClient client;

    private string url = "";

    /// <summary>
    /// When false, the next Init skips the channel setup and sends the account login at once, then
    /// sets this back to true so a later Init runs the full setup again.
    /// </summary>
    private bool needCheckAcc = true;

    private bool isFirst = true;
    void Awake()
    {
        // Keeps this object, and the listeners it registered on the client, alive across scene
        // loads such as the one started by ReloadLoginScene.
        DontDestroyOnLoad(this.gameObject);
    }


    public override void CheckAccount(bool check)
    {
        this.needCheckAcc = check;
    }


    /// <summary>
    /// Sends the channel token to the gate as command 1099; the reply reaches LoadGenPPid, which
    /// turns the returned user id into req_auth_key. The request key is -1, which OnHttpError does
    /// not match, so a failure of this request shows no retry prompt.
    /// </summary>
    public void SendTokenToServer(string strParam)
    {
        UJObject obj = UJObject.NewInstance();
        obj.PutUtfString("token", strParam);
        Debug.Log("send the token to server");

        string stype = ScopeHolder.globalAttr["current_stype"];
        // The gate URL is read again from the config of the current stype on every call rather
        // than taken from the field set in Init.
        gateUrl = ScopeHolder.globalAttr[string.Format("{0}.gateUrl", stype)];
        this.client.SendRequest(this.gateUrl, GateManagerPP.CMD_C2G_TOKEN, obj, true, -1);
    }


    public override void Init()
    {
        // Init must run before any request here, since every send goes through this client.
        this.client = UJNetManager.Instance.Client;
        this.client.AddResponseListener(new NetClient.OnResponseDelegate(this.OnResponse));
        // The error delegate is cleared before this class adds its own handler, whereas response
        // listeners are added without a reset.
        this.client.OnHttpError = null;
        this.client.AddHttpErrorListener(new NetClient.OnHttpErrorDelegate(this.OnHttpError));
        if (!this.needCheckAcc)
        {
            // Quick path: account_id goes back to -1 and the account login reuses whatever
            // req_auth_key is already in ScopeHolder.attr.
            ScopeHolder.attr["account_id"] = -1;
            this.LoginAccount();
            this.needCheckAcc = true;
        }
        else
        {
            // Config keys are built from the stype, e.g. stype "ios" reads "ios.uuid",
            // "ios.appName", "ios.channel" and "ios.gateUrl".
            string stype = ScopeHolder.globalAttr["current_stype"];
            uuid = ScopeHolder.globalAttr[string.Format("{0}.uuid", stype)];
            appName = ScopeHolder.globalAttr[string.Format("{0}.appName", stype)];
            channel = ScopeHolder.globalAttr[string.Format("{0}.channel", stype)];
            gateUrl = ScopeHolder.globalAttr[string.Format("{0}.gateUrl", stype)];
            // When the debug flag equals "True", the test gate URL replaces the configured one.
            if (ScopeHolder.globalAttr["debug"].Equals(bool.TrueString))
            {
                gateUrl = ScopeHolder.globalAttr["test_gate_url"];
            }
            Debug.Log(String.Format(
					"======//Channel Info: {0}/{1}/{2}/{3}//======",
					stype, appName, channel, uuid));
            // Seeds the values later requests read: session_id and req_auth_key start as "-1"
            // until the channel login and gate replace them, and uuid is stored as app_ver.
            ScopeHolder.attr["session_id"] = "-1";
            ScopeHolder.attr["req_auth_key"] = "-1";
            ScopeHolder.attr["http_svr_url"] = this.gateUrl;
            ScopeHolder.attr["app_name"] = this.appName;
            ScopeHolder.attr["app_ver"] = this.uuid;
            ScopeHolder.attr["app_channel"] = this.channel;
            // In this class only the new-account branch of Login_Account_Itnl hides this loading
            // panel again.
            LevelLoadCtrl.Instance.ShowPanel();
        }
    }

    private void PPLogin()
    {

    }

    private void AgainLogin(object sender, ChangeUIEventArgs args)
    {
        PPLogin();
    }

    /// <summary>
    /// Receives the channel login result: a non-empty user id becomes req_auth_key, which LoginGate
    /// then sends as seid; a null or empty id quits the application.
    /// </summary>
    public void LoginCallBack(string UserId)
    {
        if (!string.IsNullOrEmpty(UserId))
		{
			ScopeHolder.attr["req_auth_key"] = UserId;
			Debug.Log(" ios pp  login ok, ppId " + UserId);
			LoginGate();
		}
        else
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Shows the invalid-session tip; confirming it calls ReloadLoginScene, which loads scene 1 in
    /// a coroutine.
    /// </summary>
    private void OnOnSessionInvalide()
    {
        TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("duoku.session.Invalide"), new CommonUtil.UIEventHandler(this.ReloadLoginScene), this, ChangeUIEventArgs.Empty);
    }


    private void ReloadLoginScene(object sender, ChangeUIEventArgs args)
    {

        StartCoroutine(ChannelUtil.LoadScene(1));

    }

    /// <summary>
    /// A nonzero error_code skips the update and logs in. Otherwise type picks the path: 0 logs in,
    /// 1 shows an optional confirm box answered in OnVersionPrompted, 2 shows a tip whose confirm
    /// only opens the download page, and any other type does nothing. For example, error_code "0"
    /// with type "2" stores apk_url and shows description with OnForceUpdate.
    /// </summary>
    private void OnversionUpdate(Dictionary<string, string> data)
    {
        int errorCode = Convert.ToInt32(data["error_code"]);
        if (errorCode != 0)
        {
            this.LoginAccount();
        }
        else
        {
            int updateType = Convert.ToInt32(data["type"]);
            // Kept in a field because OnVersionPrompted and OnForceUpdate open it later, after the
            // player answers.
            this.url = data["apk_url"];
            string description = data["description"];
            string apkVersion = data["apk_version"];
            switch (updateType)
            {
                case 0:
                    this.LoginAccount();
                    break;
                case 1:
                    {
                        ChangeUIEventArgs changeUIData = ConfirmBoxCtrl.CreateSelfArgs(null, description, I18NManager.Instance.GetProp("version.update.button.now"), I18NManager.Instance.GetProp("version.update.button.latter"));
                        ConfirmBoxCtrl.Instance.OpenSelf(this, new CommonUtil.ChangeUIEventCallBack(this.OnVersionPrompted), null, changeUIData);
                        break;
                    }
                case 2:
                    TipBoxCtrl.Instance.Show(description, new CommonUtil.UIEventHandler(this.OnForceUpdate), this, ChangeUIEventArgs.Empty);
                    break;
            }
        }
    }

    /// <summary>
    /// Command 2 opens url and command 1 continues with the account login; both set closePanel and
    /// destoryCallBack to true. Any other command leaves both false.
    /// </summary>
    public void OnVersionPrompted(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
    {
        closePanel = (destoryCallBack = false);
        if (callBackCMD != 2)
        {
            if (callBackCMD == 1)
            {
                this.LoginAccount();
                closePanel = (destoryCallBack = true);
            }
            return;
        }
        Application.OpenURL(this.url);
        closePanel = (destoryCallBack = true);
    }


    /// <summary>
    /// Only opens the update page; no login follows, so the login flow ends at this tip.
    /// </summary>
    public void OnForceUpdate(object sender, ChangeUIEventArgs args)
    {
        Application.OpenURL(this.url);
    }


    /// <summary>
    /// Gate login, command 105: seid is the current req_auth_key, which holds the channel user id
    /// at this point, e.g. "ACC-PP-42" after LoadGenPPid. The reply goes to LoginGate_Itnl.
    /// </summary>
    private void LoginGate()
    {
        UJObject param = UJObject.NewInstance();
        param.PutUtfString("seid", GetUniqLid());
        param.PutUJObject("clinfo", CommonUtil.GetClientInfo());
        this.client.SendRequest(null, 105, param, false, LK_LOGIN_GATE);
    }

    /// <summary>
    /// Account login, command 100: lid is whatever req_auth_key holds, which after LoginGate_Itnl
    /// is the gate's lid or, in debug, test_uid. The cast expects a string there, as Init stores.
    /// </summary>
    private void LoginAccount()
    {
        UJObject param = UJObject.NewInstance();
        param.PutUtfString("lid", (string)ScopeHolder.attr["req_auth_key"]);
        param.PutUtfString("license", license);
        param.PutUtfString("uuid", uuid);
        param.PutUJObject("clinfo", CommonUtil.GetClientInfo());
        this.client.SendRequest(null, 100, param, false, LK_LOGIN_ACCOUNT);
    }

    public string GetUniqLid()
    {
        return (string)ScopeHolder.attr["req_auth_key"];
    }

    /// <summary>
    /// A null param is only logged. Replies are routed by command id to the account, gate or token
    /// handler, and any other id is ignored.
    /// </summary>
    private void OnResponse(int cmd, UJObject param)
    {
        if (param == null)
        {
            Debug.Log("Response Error.Class GateManagerPP cmd:" + cmd);
        }
        else
        {
            Debug.Log("OnResponse cmd ==============" + cmd);
            Debug.Log("OnResponse msg ==============" + param.GetUtfString("msg"));
            Debug.Log("OnResponse state ==============" + param.GetInt("state"));
            if (cmd == 100)
            {
                this.Login_Account_Itnl(param);
            }
            else if (cmd == 105)
            {
                this.LoginGate_Itnl(param);
            }
            else if (cmd == CMD_C2G_TOKEN)
            {
                LoadGenPPid(param);
            }
        }
    }

    /// <summary>
    /// Redeem flag and server time are stored before OnResponseLoaded runs. Then state picks the
    /// branch: -1 is a new account, 1 an existing one, -2 a server message, and any other state
    /// does nothing.
    /// </summary>
    private void Login_Account_Itnl(UJObject param)
    {
        int state = param.GetInt("state");
        int redeemEnabled = param.GetInt("redeemenabled");
        AbstractGameDefine.AbstractGame.RedeemEnabled = redeemEnabled;
        double serverTime = Convert.ToDouble(param.GetLong("svrtime"));
        AbstractGameDefine.AbstractGame.ServerTime = (long)serverTime;
        Debug.Log("server time: " + serverTime + "/" + state);
        Debug.Log("Login_Account_Itnl  ===================" + param.GetUtfString("msg"));
        AbstractGameDefine.AbstractGame.OnResponseLoaded();
        if (state == -1)
        {
            // New account: three per-user prefs are set to 1 and the loading panel is hidden.
            AbstractGameDefine.AbstractGame.OnNewAccountLogined();
			
            PlayerPrefs.SetInt(CommonUtil.GetPrefKey("uid-{0}.undo_war_guide"), 1);
			PlayerPrefs.SetInt(CommonUtil.GetPrefKey("uid-{0}.help_show_city"), 1);
			PlayerPrefs.SetInt(CommonUtil.GetPrefKey("uid-{0}.FirstEnterSGame"), 1);
			
            LevelLoadCtrl.Instance.HidePanel();
        }
        else if (state == 1)
        {
            long accountId = param.GetLong("aid");
            // The listener is added before LoadPlayerInfo starts so its completion reaches loaded;
            // account_id then takes the aid from the reply.
            AbstractGameDefine.AbstractGame.AddPlayerInfoLoadedListener(new AbstractGameDefine.OnPlayerInfoLoadedDelegate(loaded));
            AbstractGameDefine.AbstractGame.LoadPlayerInfo();
            ScopeHolder.attr["account_id"] = accountId;
        }
        else if (state == -2)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
        }
    }

    //获取pp授权后的id进行登入gate
    private void LoadGenPPid(UJObject param)
    {
        // Any state other than 1 shows the server message without a retry. State 1 builds the key
        // from userid, e.g. userid 42 gives "ACC-PP-42", and starts the gate login with it.
        int state = param.GetInt("state");
        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"));
        }
        else
        {
            long uid = param.GetLong("userid");
            Debug.Log("LoadGenPPid =====================================uid:" + uid + "state:" + state);
            string uin = string.Format("ACC-PP-{0}", uid);
            ScopeHolder.attr["req_auth_key"] = uin;
            Debug.Log(" PP Account login ok, uin " + ScopeHolder.attr["req_auth_key"]);
            this.LoginGate();
        }
    }

    private void LoginGate_Itnl(UJObject param)
    {
        // A state other than 1 shows the message with a retry keyed to LK_LOGIN_GATE, so
        // confirming it resends LoginGate.
        int state = param.GetInt("state");
        if (state != 1)
        {
            TipBoxCtrl.Instance.Show(param.GetUtfString("msg"), new CommonUtil.UIEventHandler(this.OnRetry), this, new ChangeUIEventArgs(LK_LOGIN_GATE));
        }
        else
        {
            string lid = param.GetUtfString("lid");
            string rdurl = param.GetUtfString("rdurl");
            string svrid = param.GetUtfString("svrid");
            Debug.Log("after gate " + lid);
            //测试用
            Debug.Log("LoginGate_Itnl state ===================" + state);
            Debug.Log("LoginGate_Itnl msg ===================" + param.GetUtfString("msg"));
            // The gate's lid replaces the channel id as req_auth_key and rdurl replaces the gate
            // URL in http_svr_url. account_id goes back to -1 until the account login returns aid.
            ScopeHolder.attr["svrid"] = svrid;
            ScopeHolder.attr["req_auth_key"] = lid;
            ScopeHolder.attr["http_svr_url"] = rdurl;
            ScopeHolder.attr["account_id"] = -1;
            //测试账号
            if (ScopeHolder.globalAttr["debug"].Equals(bool.TrueString))
            {
                if (!string.IsNullOrEmpty(ScopeHolder.globalAttr["test_uid"]))
                {
                    ScopeHolder.attr["req_auth_key"] = ScopeHolder.globalAttr["test_uid"];
                }
            }

            // A saved jid becomes session_id; without one, session_id keeps the "-1" set in Init.
            string jid = PlayerPrefs.GetString(CommonUtil.GetPrefKey("uid-{0}.pref_key_jid"));
            if (!string.IsNullOrEmpty(jid))
            {
                ScopeHolder.attr["session_id"] = jid;
            }
            Debug.Log("login gate ok " + lid);
            this.LoginAccount();
        }
    }

    /// <summary>
    /// Only failures of the gate and account requests are handled. Each WebException status maps to
    /// a message plus a retry prompt that carries the same key. For example, a timeout on the
    /// account login (lk -100) shows net.syn.timeout, and confirming it calls LoginAccount. Other
    /// exception types show their message with no retry.
    /// </summary>
    private void OnHttpError(Exception e, int lk)
    {
        if (lk == LK_LOGIN_GATE || lk == LK_LOGIN_ACCOUNT)
        {
            if (e is WebException)
            {
                WebException exception = (WebException)e;
                if (exception.Status == WebExceptionStatus.Timeout)
                {
                    TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.timeout"), new CommonUtil.UIEventHandler(this.OnRetry), this, new ChangeUIEventArgs(lk));
                }
                else if (exception.Status == WebExceptionStatus.ConnectFailure)
                {
                    Debug.LogWarning("web exception " + exception.Message);
                    TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.connectFailure"), new CommonUtil.UIEventHandler(this.OnRetry), this, new ChangeUIEventArgs(lk));
                }
                else if (exception.Status == WebExceptionStatus.NameResolutionFailure)
                {
                    Debug.LogWarning("web exception " + exception.Message);
                    TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.connectFailure"), new CommonUtil.UIEventHandler(this.OnRetry), this, new ChangeUIEventArgs(lk));
                }
                else if (exception.Status == WebExceptionStatus.ProtocolError)
                {
                    Debug.LogWarning("web exception " + exception.Message);
                    TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.connectFailure"), new CommonUtil.UIEventHandler(this.OnRetry), this, new ChangeUIEventArgs(lk));
                }
                else
                {
                    Debug.LogWarning("web exception " + exception.Message);
                    TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("net.syn.webExecption"), new CommonUtil.UIEventHandler(this.OnRetry), this, new ChangeUIEventArgs(lk));
                }
            }
            else
            {
                TipBoxCtrl.Instance.Show(e.Message);
            }
        }
    }

    /// <summary>
    /// Repeats the step named by args.Id; the two keys differ, so at most one request is sent per
    /// call.
    /// </summary>
    private void OnRetry(object sender, ChangeUIEventArgs args)
    {
        if (args.Id == LK_LOGIN_GATE)
        {
            this.LoginGate();
        }
        if (args.Id == LK_LOGIN_ACCOUNT)
        {
            this.LoginAccount();
        }
    }

    void OnLevelWasLoaded(int level)
    {
    }
}
