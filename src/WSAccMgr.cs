/*
 * Manages one player's account session against a single sign-on HTTP service, and keeps the
 * account data on the device. Awake keeps the component alive across scenes, and Start hooks the
 * shared network client's response and error listeners. Init reads device values from
 * ScopeHolder.attr, and LoadWID then builds dranenexUser from saved data plus the fixed settings
 * below. That must happen before any request method runs, because each one reads dranenexUser.
 * Every request carries a WSProtocolCode tag, OnHttpResponse routes each reply by that tag to a
 * callback, and the callbacks update dranenexUser, persist it and notify listeners. DranenexSPUser
 * holds one linked third-party identity as three strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static AbstractGameDefine;
using UJNet;
using LitJson;

public class WSAccMgr : MonoBehaviour
{
	/// <summary>
	/// The dranenex user.
	/// </summary>
	public DranenexUser dranenexUser;
	/// <summary>
	/// Not read by any code in this class.
	/// </summary>
	private bool inited = false;

	/// <summary>
	/// Filled by Init from ScopeHolder.attr. LoadWID copies it into the user's macid, and it is the
	/// key passed to LoadAndroidDranenexId and SaveAndroidDranenexId.
	/// </summary>
	public string macAddr;
	public string _AndroidSdCardPath;
	public string _AndroidIMEI;
	public string _AndroidSimSerialNumber;
	public string _AndroidID;

	public string _IosOpenUDID;
	public string _IosAdvertisingID;
	public string _IosForVendorID;

	/// <summary>
	/// Static, so it is shared by every instance. Init sets it from ScopeHolder.attr, and the
	/// instance field _AndroidSdCardPath is never assigned here.
	/// </summary>
	public static string androidSDCardPath;
	public static string androidDranenexPath = "/.dranenex";
	/// <summary>
	/// Start rewrites this static name with the source area as a prefix unless the area is China.
	/// With SOURCE_AREA as "North_America" it becomes North_America_dranenexid.dat.
	/// </summary>
	public static string androidFileName = "dranenexid.dat";

	/// <summary>
	/// Set by each CheckTicket call. OnCheckTicketCallback reads it to decide whether the entered
	/// password is copied into dranenexUser.
	/// </summary>
	private bool _isAutoSavePassword = false;//自动保存密码
	/// <summary>
	/// Holds the password only while _isAutoSavePassword is true, and is null otherwise. It is
	/// moved into dranenexUser only after a successful ticket reply.
	/// </summary>
	private string _tempPassword; //临时保存下密码
	
	public const string GameLangType_EN = "en";
	public const string GameLangType_JP = "jp";
	public const string GameLangType_ZH_CN = "zh_CN";
	public const string GameLangType_ZH_TW = "zh_TW";
	public const string GameLangType_KO = "ko";
    /// <summary>
    /// ios
    /// </summary>
    public const string GamePlatformType_IOS = "ios";
    /// <summary>
    /// android
    /// </summary>
    public const string GamePlatformType_ADD = "add";
    /// <summary>
    /// CHINA
    /// </summary>
    public const string GameSourceArea_China = "China";
    /// <summary>
    /// 东南亚
    /// </summary>
    public const string GameSourceArea_South_East_Asia = "South_East_Asia";
    /// <summary>
    /// 欧美
    /// </summary>
    public const string GameSourceArea_Europe_And_America = "Europe_And_America";
	public const string GameSourceArea_South_America = "South_America";
    /// <summary>
    /// Copied by LoadWID into dranenexUser._dranenex_app_secret. Every request then sends that
    /// value through WSDes.EncryptDES.
    /// </summary>
    private string appKey = "YOUR_APP_SECRET";
    private string SDK_VERSION = "1.0.2";
    private string URL_MY_Seivice = "http://service.example/";
    /// <summary>
    /// Becomes the platform parameter of Login and of later requests, unless LoadWID is changed.
    /// </summary>
    private string platform = GamePlatformType_ADD; //方便调试
    private string lang = GameLangType_EN;
    private string SSOPath = "http://sso.example/sso/";
    /// <summary>
    /// Used as the source value in the ResetPasswold page URL.
    /// </summary>
    private string DRANENEX_SOURCE = "sanguo_add_ko";
    /// <summary>
    /// Compared with GameSourceArea_China in Start to choose the Android file name. It is also sent
    /// as source_area on every request.
    /// </summary>
    private string SOURCE_AREA = "North_America";

    /// <summary>
    /// Not referenced by any code in this class. Login and CheckTicket send their own local id_type
    /// of 0.
    /// </summary>
    private const LoginIDType ID_Type = LoginIDType.IDTYPE_DRANENEXID;
    public enum LoginIDType { IDTYPE_DRANENEXID = 0, IDTYPE_UDID = 1, IDTYPE_MACID = 2, IDTYPE_OPEN_UDID = 3, IDTYPE_ADVERTISING_ID = 4, IDTYPE_FOR_VENDOR_ID = 5 }

	/// <summary>
	/// iphone appId 
	/// </summary>
	public const string appId = "YOUR_APP_ID";

	/// <summary>
	/// Login and CheckTicket both post to this path. checkTicketPath holds the same value but is
	/// not used.
	/// </summary>
	private const string loginPath = "mlogin";
	private const string checkTicketPath = "mlogin";
	private const string modifyPwdPath = "service/updatePassword";
	private const string registerPath = "service/registerAccount";
	private const string resetPwdPath = "pwd/forgetPwd";
	private const string bindAccountPath = "service/weiboBindAccount";

	/// <summary>
	/// Sent as sign_id_type by CheckTicket, next to the encrypted email in sign_id.
	/// </summary>
	private const string SIGNIDTYPE = "1";

	/// <summary>
	/// ws协议号
	/// </summary>
	private enum WSProtocolCode
	{
		WS_LOGIN = -1000,
		WS_CheckTicket = -1001,
		WS_Register = -1002,
		WS_ModifPasswold = -1003,
		WS_BindAccount = -1004,
	}
	/// <summary>
	/// 网络类
	/// </summary>
	private NetClient client;
	/// <summary>
	/// The _session identifier.
	/// </summary>
	private string _sessionId;

	/// <summary>
	/// Stores the loginType exactly as the caller passed it to CheckTicket. Ticket types are stored
	/// as they are, before being mapped to their ID form.
	/// </summary>
	public int curLoginType;

	/// <summary>
	/// Shortcut to the shared game object. The callbacks report results to it in addition to their
	/// own delegate listeners.
	/// </summary>
	private static AbstractGame AbstractGame { get { return AbstractGameDefine.AbstractGame; } }
	void Awake()
	{
		// Renames the object to WSAccMgr, and DontDestroyOnLoad keeps it through scene changes so
		// the session and dranenexUser survive scene loads.
		gameObject.name = "WSAccMgr";
		DontDestroyOnLoad (this);
	}

	// Use this for initialization
	void Start () {
		// The listeners go on the shared client, so every HTTP reply or error that client delivers
		// reaches OnHttpResponse or OnHttpError. Replies with unknown tags fall through the
		// default branch.
		client = UJNetManager.Instance.Client;
		client.AddHttpResponseListener(OnHttpResponse);
		client.AddHttpErrorListener(OnHttpError);
		if(SOURCE_AREA != GameSourceArea_China)
		{
			androidFileName = SOURCE_AREA+"_"+androidFileName;
		}
		Debug.Log("//>>>>> androidFileName "+androidFileName);
		Debug.Log ("---------------------------------------");
	}

	/// <summary>
	/// Only shows the exception message. None of the OnLogin, OnCheckTicket or other delegates
	/// fires on an error, so listeners get no result for a failed request.
	/// </summary>
	void OnHttpError(Exception ex,int locker){
		TipBoxCtrl.Instance.Show(ex.Message);
	}
	/// <summary>
	/// init 
	/// </summary>
	public System.Action OnInit;

    /// <summary>
    /// Each key must already be in ScopeHolder.attr. A missing key, or a value that is not a
    /// string, fails the cast or the lookup before OnInitOK runs.
    /// </summary>
    public void Init() {
		macAddr = (string)ScopeHolder.attr["macaddr"];
		androidSDCardPath = (string)ScopeHolder.attr["android_sdcard_path"];
		_AndroidIMEI = (string)ScopeHolder.attr["ADD_IMEI"];
		_AndroidSimSerialNumber = (string)ScopeHolder.attr["ADD_SimSerialNumber"];
		_AndroidID = (string)ScopeHolder.attr["ADD_ID"];
        OnInitOK();
    }
    /// <summary>
    /// Builds dranenexUser through LoadWID and only then raises OnInit. Listeners can therefore
    /// start requests from OnInit.
    /// </summary>
    public void OnInitOK() {
		Debug.Log(" OnInitOK ");
        // Does nothing if dranenexUser already exists. After Logout sets it to null, this call
        // builds a fresh user.
        LoadWID();
		Debug.Log("SSOPath :"+SSOPath);
        if (OnInit != null)
			OnInit();
    }

	/// <summary>
	///  login
	/// </summary>
	public System.Action<int, string, string> OnLogin;

	/// <summary>
	/// checkTicket (login)
	/// </summary>
	public System.Action<int, string, string> OnCheckTicket;

	/// <summary>
	/// register
	/// </summary>
	public System.Action<int, string, string> OnRegister;

	/// <summary>
	/// modifPasswold
	/// </summary>
	public System.Action<int, string, string> OnModifPasswold;

	/// <summary>
	/// bind account
	/// </summary>
	public System.Action<int, string, string> OnBindAccount;

	/// <summary>
	/// 账号密码登录
	/// </summary>
	public void Login(int loginType, bool sync)
	{
        Debug.Log("=====================================================dranenex----------login---------------------------------------");
		Dictionary<string, System.Object> paratable = new Dictionary<string, System.Object>();
		// Sends the saved WTGT and WID so the server can resume a login without a password. The id
		// fields go through WSDes.EncryptDES, while MACID and WTGT go as plain text.
		paratable ["appid"] = WSDes.EncryptDES(dranenexUser._dranenex_appid);
		paratable ["app_secret"] = WSDes.EncryptDES(dranenexUser._dranenex_app_secret);
		paratable ["WID"] = WSDes.EncryptDES(dranenexUser._dranenex_id);
		paratable ["MACID"] = dranenexUser._dranenex_macid;
		paratable ["WTGT"] = dranenexUser._dranenex_WTGT;
		paratable ["login_type"] = loginType;
		paratable ["lang"] = dranenexUser._dranenex_lang;
		paratable ["platform"] = dranenexUser._dranenex_platform;
		paratable ["device_model"] = dranenexUser._dranenex_device_model;
		// DateTime.Now.Ticks gives a new value on each call. The same parameter appears in the
		// other request builders.
		paratable ["cachetime"] = DateTime.Now.Ticks.ToString();
		paratable ["service"] = dranenexUser._dranenex_service;
		paratable ["version"] = dranenexUser._dranenex_version;
		paratable ["source_area"] = dranenexUser._dranenex_source_area;
		paratable ["mac_address"] = dranenexUser._dranenex_macid;
		paratable ["android_id"] = dranenexUser._dranenex_androidID;
		paratable ["imei"] = dranenexUser._dranenex_IMEI;
		paratable ["sim_serial_number"] = dranenexUser._dranenex_SimSerialNumber;
		// DeviceID returns dranenexUser._dranenex_id. After LoadWID, device_id and WID therefore
		// carry the same underlying value unless a reply has changed one of them.
		paratable ["device_id"] = WSDes.EncryptDES(dranenexUser._dranenex_device_id);
		int id_type = 0;
		paratable ["id_type"] = id_type.ToString();
		
		Debug.Log("WSAccMgr Login() - loginPath<"+loginPath+"> appid<"+WSDes.EncryptDES(dranenexUser._dranenex_appid)+"> ");
        Debug.Log("Login() - login_type<" + loginType + ">");
		// The sync flag goes to the client unchanged. The reply comes back tagged WS_LOGIN and is
		// handled by OnLoginCallback.
		client.HttpPost(GetSSOUrl(loginPath), CommonUtil.Dic2QueryStr(paratable), (int)WSProtocolCode.WS_LOGIN, sync);
	}

	/// <summary>
	/// login
	/// </summary>
    public void CheckTicket(int loginType,string email, string passwold, bool sync,bool isAutoSavePassword)
	{
		// Ticket login types are sent to the server as their ID equivalents.
		// LT_DRANENEX_EMAIL_TICKET becomes LT_DRANENEX_EMAIL_ID and LT_Weibo_TICKET becomes
		// LT_Weibo_ID, and any other type is sent unchanged.
		int tempLoginType = loginType;
		curLoginType = loginType;
		if(loginType == (int)DranenexUser.LoginType.LT_DRANENEX_EMAIL_TICKET)
		{
			tempLoginType = (int)DranenexUser.LoginType.LT_DRANENEX_EMAIL_ID;
		}
		else if(loginType == (int)DranenexUser.LoginType.LT_Weibo_TICKET)
		{
			tempLoginType = (int)DranenexUser.LoginType.LT_Weibo_ID;
		}
		// The password is kept in memory only until the reply arrives, and only when the caller
		// asked to save it. Passing false clears any earlier copy.
		_isAutoSavePassword = isAutoSavePassword;
		if(_isAutoSavePassword)
		{
			_tempPassword = passwold;
		}
		else
		{
			_tempPassword = null;
		}
        Debug.Log("CheckTicket().appid:" + dranenexUser._dranenex_appid);
		
		Dictionary<string, System.Object> paratable = new Dictionary<string, System.Object>();
		
		paratable["appid"] = WSDes.EncryptDES(dranenexUser._dranenex_appid);
		paratable["app_secret"] = WSDes.EncryptDES(dranenexUser._dranenex_app_secret);
		paratable["WID"] = WSDes.EncryptDES(dranenexUser._dranenex_id);
		
		// For this login type the email and passwold arguments carry the third-party user id and
		// its type. They are sent in plain form here and also in the encrypted sign_id and
		// password fields below.
		if(tempLoginType==(int)DranenexUser.LoginType.LT_Weibo_ID){
			paratable["sp_userid"] = email;
			paratable["sp_type"] = passwold;
		}
		
		paratable["sign_id"] = WSDes.EncryptDES(email);
		paratable["sign_id_type"] = SIGNIDTYPE;
		paratable["password"] = WSDes.EncryptDES(passwold);
		// The ticket and flow key come from the last Login or CheckTicket reply. Calling this
		// before any such reply sends whatever dranenexUser holds for them.
		paratable["l_t"] = dranenexUser._loginTicket;
		paratable["execution"] = dranenexUser._loginCommand;
		paratable["_eventId"] = "loginSubmit";
		paratable["login_type"] = tempLoginType;
		paratable["lang"] = dranenexUser._dranenex_lang;
		paratable["platform"] = dranenexUser._dranenex_platform;
		paratable["device_model"] = dranenexUser._dranenex_device_model;
		paratable["cachetime"] = DateTime.Now.Ticks.ToString();
		paratable["service"] = dranenexUser._dranenex_service;
		paratable["version"] = dranenexUser._dranenex_version;
		paratable["source_area"] = dranenexUser._dranenex_source_area;
		paratable["mac_address"] = dranenexUser._dranenex_macid;
		paratable["android_id"] = dranenexUser._dranenex_androidID;
		paratable["imei"] = dranenexUser._dranenex_IMEI;
		paratable["sim_serial_number"] = dranenexUser._dranenex_SimSerialNumber;
		paratable["device_id"] = WSDes.EncryptDES(dranenexUser._dranenex_device_id);
		int id_type = 0;
		paratable["id_type"] = id_type.ToString();
        Debug.Log("CheckTicket() - login_type<" + tempLoginType + ">");
		// Posts to the same path as Login, but tags the request WS_CheckTicket so
		// OnCheckTicketCallback handles the reply.
		client.HttpPost(GetSSOUrl(loginPath), CommonUtil.Dic2QueryStr(paratable), (int)WSProtocolCode.WS_CheckTicket, sync);
	}
	
	
	/// <summary>
	/// Convenience overload that never saves the password.
	/// </summary>
	public void CheckTicket(int loginType, string email, string passwold, bool sync = false)
	{
		CheckTicket(loginType, email,passwold,sync,false);
	}
	
	/// <summary>
	/// register
	/// </summary>
	public void Register(string email, string passwold, string username)
	{
		Dictionary<string, System.Object> paratable = new Dictionary<string, System.Object>();
		
		paratable["appid"] = WSDes.EncryptDES(dranenexUser._dranenex_appid);
		paratable["app_secret"] = WSDes.EncryptDES(dranenexUser._dranenex_app_secret);
		paratable["WID"] = WSDes.EncryptDES(dranenexUser._dranenex_id);
		
		paratable["email"] = WSDes.EncryptDES(email);
		paratable["password"] = WSDes.EncryptDES(passwold);
		// re_password is filled from the same argument as password, so the two always match.
		paratable["re_password"] = WSDes.EncryptDES(passwold);
		paratable["username"] = username;
		paratable["lang"] = dranenexUser._dranenex_lang;
		paratable["platform"] = dranenexUser._dranenex_platform;
		paratable["cachetime"] = DateTime.Now.Ticks.ToString();
		paratable["version"] = dranenexUser._dranenex_version;
		paratable["source_area"] = dranenexUser._dranenex_source_area;
        Debug.Log("Register" + email);
		// Always sent with sync true. The reply goes to OnRegisterCallback.
		client.HttpPost(GetSSOUrl(registerPath), CommonUtil.Dic2QueryStr(paratable), (int)WSProtocolCode.WS_Register, true);
	}

	/// <summary>
	/// modify passwold
	/// </summary>
	public void ModifPasswold(string email, string oldPasswold, string newPasswold)
	{
        Debug.Log("ModifyPasswold");
		
		Dictionary<string, System.Object> paratable = new Dictionary<string, System.Object>();
		
		paratable["appid"] = WSDes.EncryptDES(dranenexUser._dranenex_appid);
		paratable["app_secret"] = WSDes.EncryptDES(dranenexUser._dranenex_app_secret);
		paratable["WID"] = WSDes.EncryptDES(dranenexUser._dranenex_id);
		
		paratable["sign_id"] = WSDes.EncryptDES(email);
		paratable["old_password"] = WSDes.EncryptDES(oldPasswold);
		paratable["new_password"] = WSDes.EncryptDES(newPasswold);
		// As in Register, re_password repeats new_password. On success OnModifPasswoldCallback
		// clears the stored password.
		paratable["re_password"] = WSDes.EncryptDES(newPasswold);
		paratable["lang"] = dranenexUser._dranenex_lang;
		paratable["platform"] = dranenexUser._dranenex_platform;
		paratable["cachetime"] = DateTime.Now.Ticks.ToString();
		paratable["version"] = dranenexUser._dranenex_version;
		paratable["source_area"] = dranenexUser._dranenex_source_area;
        Debug.Log("modifyPwd - source_area<" + dranenexUser._dranenex_source_area + ">");
		client.HttpPost(GetSSOUrl(modifyPwdPath), CommonUtil.Dic2QueryStr(paratable), (int)WSProtocolCode.WS_ModifPasswold, true);
	}
	
	/// <summary>
	/// bind account
	/// </summary>
	public void BindAccount(bool sync)
	{
		Dictionary<string, System.Object> paratable = new Dictionary<string, System.Object>();
		
		paratable["appid"] = WSDes.EncryptDES(dranenexUser._dranenex_appid);
		paratable["app_secret"] = WSDes.EncryptDES(dranenexUser._dranenex_app_secret);
		paratable["WID"] = WSDes.EncryptDES(dranenexUser._dranenex_id);
		
		paratable["sp_type"] = dranenexUser.sp_type;
		paratable["sp_userId"] = dranenexUser.sp_userId;
		paratable["sp_username"] = dranenexUser.sp_username;
		paratable["email"] = WSDes.EncryptDES(dranenexUser.sp_email);
		paratable["username"] = dranenexUser._dranenex_username;
		paratable["lang"] = dranenexUser._dranenex_lang;
		paratable["platform"] = dranenexUser._dranenex_platform;
		paratable["cachetime"] = DateTime.Now.Ticks.ToString();
		paratable["version"] = dranenexUser._dranenex_version;
		paratable["source_area"] = dranenexUser._dranenex_source_area;
		// Unlike the other requests, this one uses HttpGet with the raw dictionary. The URL is
		// built directly from SSOPath, so no jsessionid is appended. The sp_* values come from
		// dranenexUser and are sent unencrypted, except the email.
		client.HttpGet(SSOPath + bindAccountPath, paratable, (int)WSProtocolCode.WS_BindAccount, sync);
	}
	
	/// <summary>
	/// reset passwold
	/// </summary>
	public void ResetPasswold()
	{
		// Opens the reset page in the system browser with no network callback. The lang, source,
		// version and area values are joined into the query string as they are.
		string URL = SSOPath + resetPwdPath + "?locale=" + dranenexUser._dranenex_lang + "&source="+dranenexUser._dranenex_source+"&version="+dranenexUser._dranenex_version+"&source_area="+dranenexUser._dranenex_source_area;
		Application.OpenURL(URL);
	}
    /// <summary>
    /// logout
    /// </summary>
    public void Logout() {
        // Removes the saved user from PlayerPrefs, then drops the in-memory user. Any request made
        // before LoadWID runs again would read a null dranenexUser.
        DranenexUser.DeleteDranenexUserFormPlayerPrefs();
        dranenexUser.Clear();
        dranenexUser = null;
    }
    /// <summary>
    /// 账号 判断
    /// </summary>
    /// <returns></returns>
    public bool SelfAccount() {
        Debug.Log("curDeviceID=" + dranenexUser._dranenex_device_id+"|    sou deviceID="+DeviceID());
        // Compares the logged-in id with the id saved in the Android file for this macAddr. With
        // no saved record the account counts as the device's own.
        DranenexUser androidDranenexUser = DranenexUser.LoadAndroidDranenexId(macAddr);
        if (androidDranenexUser == null)
        {
            return true;
        }
        else
        {
            // The comparison ignores case, so "AbC12" and "abc12" count as the same account.
            if (dranenexUser._dranenex_id.ToLower() == androidDranenexUser._dranenex_id.ToLower())
            {
                return true;
            }
            else {
                return false;
            }
        }
    }
    #region /****OnHttpResponse****/

    /// <summary>
    /// http get
    /// </summary>
    /// <param name='cmd'>
    /// Protocol.
    /// </param>
    /// <param name='resp'>
    /// Resp.
    /// </param>
    internal void OnHttpResponse(int cmd, string resp)
    {
		// Every '/' is escaped as "\/" before parsing. JSON reads "\/" back as '/', so parsed
		// values are unchanged. The escaped text is also what the callbacks parse again.
		resp = resp.Replace("/","\\/");
        JsonData result = JsonMapper.ToObject(resp);
		// The JSON is parsed here only for logging. Each callback parses the text again for
		// itself.
		if(result.Contains("resultType"))
			Debug.Log("///>>>>>>>>>>>result type "+result["resultType"]);
        switch((WSProtocolCode)cmd){
        case WSProtocolCode.WS_LOGIN:
            Debug.Log("WSProtocolCode.WS_LOGIN");
            OnLoginCallback(resp);
            break;
        case WSProtocolCode.WS_CheckTicket:
            Debug.Log("WSProtocolCode.WS_CheckTicket");
            OnCheckTicketCallback(resp);
            break;
        case WSProtocolCode.WS_Register:
            OnRegisterCallback(resp);
            break;
        case WSProtocolCode.WS_ModifPasswold:
            OnModifPasswoldCallback(resp);
            break;
        case WSProtocolCode.WS_BindAccount:
            OnBindAccountCallback(resp);
            break;
        default:
            break;
        }
    }



	/// <summary>
	/// Handles the WS_LOGIN reply. resultType arrives as a string and int.Parse converts it, so a
	/// non-numeric value throws before any listener is told. Only RESULT_ERROR fills code and
	/// message, and every other result reports them as empty strings.
	/// </summary>
	private void OnLoginCallback(string text)
	{
		JsonData jsonData = JsonMapper.ToObject(text);  

        Debug.Log("login.json received");

        string resultType = (string)jsonData["resultType"];

		int iresultType = int.Parse(resultType);

		string code = "";
		string message = "";
		
		if(iresultType == (int)DranenexUser.LoginResult.RESULT_ERROR)
		{
			code = (string)jsonData["code"];
			message = (string)jsonData["message"];
		}
		
		// The server wants a password step. The session id is saved so GetSSOUrl adds it to the
		// next CheckTicket POST, and the ticket and flow key become the l_t and execution fields
		// of that request.
		if(iresultType == (int)DranenexUser.LoginResult.RESULT_NEXT_ISLOGIN)
		{
			_sessionId = (string)jsonData["sessionId"];
			dranenexUser._loginTicket = (string)jsonData["loginTicket"];
			dranenexUser._loginCommand = (string)jsonData["flowExecutionKey"];
			dranenexUser._dranenex_id = WSDes.DecryptDES((string)jsonData["dranenexId"]);
			dranenexUser._dranenex_wsmail = WSDes.DecryptDES((string)jsonData["email"]);
			dranenexUser._dranenex_login_type = (int)jsonData["loginType"];
			dranenexUser._dranenex_device_id = WSDes.DecryptDES((string)jsonData["deviceId"]);
			dranenexUser.parseSpUser(jsonData["spUsers"]);
		}
		// The login is complete. These tokens and profile fields replace the ones in dranenexUser,
		// and the id, email and device id are decrypted with WSDes.DecryptDES. Unlike
		// OnCheckTicketCallback, this path does not save the user to storage.
		if(iresultType == (int)DranenexUser.LoginResult.RESULT_NEXT_WST)//需要获取令牌
		{	
			_sessionId = (string)jsonData["sessionId"];
			dranenexUser._WST = (string)jsonData["WST"];
			dranenexUser._dranenex_WTGT = (string)jsonData["WTGT"];
			dranenexUser._serverUrlPrefix = (string)jsonData["serverUrlPrefix"];
			dranenexUser._dranenex_id = WSDes.DecryptDES((string)jsonData["dranenexId"]);
			dranenexUser._dranenex_service = (string)jsonData["service"];
			dranenexUser._dranenex_username = (string)jsonData["username"];
			dranenexUser._dranenex_wsmail = WSDes.DecryptDES((string)jsonData["email"]);
			dranenexUser._dranenex_login_type = (int)jsonData["loginType"];
			dranenexUser._dranenex_registerPlatform = (string)jsonData["platform"];
			dranenexUser._dranenex_device_id = WSDes.DecryptDES((string)jsonData["deviceId"]);
			// Any non-empty email marks the account as bound. An empty or null email leaves
			// _dranenex_isbind at its old value.
			if(!String.IsNullOrEmpty(dranenexUser._dranenex_wsmail))
				dranenexUser._dranenex_isbind = 1;
			dranenexUser.parseSpUser(jsonData["spUsers"]);
            
		}
		if(OnLogin != null)		
			OnLogin(iresultType, code, message);
	}


	/// <summary>
	/// Handles the WS_CheckTicket reply. It fills dranenexUser from the result, tells the
	/// OnCheckTicket listener and then the game, and only after that, on RESULT_NEXT_WST, marks
	/// ownership and persists the user. Listeners therefore run before the user is saved.
	/// </summary>
	private void OnCheckTicketCallback(string text)
	{
		JsonData jsonData = JsonMapper.ToObject(text);  

		string resultType = (string)jsonData["resultType"];

        Debug.Log("CheckTicketCallback.json received");
        Debug.Log("resultType" + resultType);

		int iresultType = int.Parse(resultType);
		string code = "";
		string message = "";
		
		if(iresultType == (int)DranenexUser.LoginResult.RESULT_ERROR)
		{
			code = (string)jsonData["code"];
			message = (string)jsonData["message"];
		}
		
		// Email login is still required. Both the error fields and a fresh ticket and flow key are
		// taken, so the next CheckTicket uses them.
		if(iresultType == (int)DranenexUser.LoginResult.RESULT_NEXT_MAIL)//需要邮箱登陆
		{
			code = (string)jsonData["code"];
			message = (string)jsonData["message"];
			dranenexUser._loginTicket = (string)jsonData["loginTicket"];
			dranenexUser._loginCommand = (string)jsonData["flowExecutionKey"];
		}
		
		if(iresultType == (int)DranenexUser.LoginResult.RESULT_NEXT_ISLOGIN)//下次登陆
		{
            dranenexUser._loginTicket = (string)jsonData["loginTicket"];
		}
		
		if(iresultType == (int)DranenexUser.LoginResult.RESULT_NEXT_WST)//需要获取令牌
		{	
			
			dranenexUser._WST = (string)jsonData["WST"];
			dranenexUser._dranenex_WTGT = (string)jsonData["WTGT"];
			dranenexUser._dranenex_id = WSDes.DecryptDES((string)jsonData["dranenexId"]);
			dranenexUser._dranenex_service = (string)jsonData["service"];
			dranenexUser._dranenex_username = (string)jsonData["username"];
			dranenexUser._dranenex_wsmail = WSDes.DecryptDES((string)jsonData["email"]);
			dranenexUser._dranenex_login_type = (int)jsonData["loginType"];
			dranenexUser._dranenex_registerPlatform = (string)jsonData["platform"];
			dranenexUser._dranenex_device_id = WSDes.DecryptDES((string)jsonData["deviceId"]);
			
			// The remembered password is copied only when an email came back and the caller asked
			// to save it. It reaches storage through SaveDranenexUserToPlayerPrefs below.
			if(!String.IsNullOrEmpty(dranenexUser._dranenex_wsmail))
			{
				dranenexUser._dranenex_isbind = 1;
                //获取成功了 保存密码到内存
				if(_isAutoSavePassword && _tempPassword!=null )
				{
					dranenexUser._dranenex_wsPassword = _tempPassword;
				}
			}
				

			dranenexUser.parseSpUser(jsonData["spUsers"]);
		}
		
		
		if(OnCheckTicket != null)		
			OnCheckTicket(iresultType, code, message);
        AbstractGame.ResponseLoginDranenexCallBack(iresultType, code, message);
        if (iresultType == (int)DranenexUser.LoginResult.RESULT_NEXT_WST)
        {
            // Sets the flag to 1 when no Android record exists or its id matches, and to 0
            // otherwise.
            if (SelfAccount())
            {
                dranenexUser._dranenex_SelfAccount = 1;
            }
            else {
                dranenexUser._dranenex_SelfAccount = 0;
            }
            Debug.Log("get save pwd");
            DranenexUser.SaveDranenexUserToPlayerPrefs(dranenexUser);
            // The Android id file is written only the first time. An existing file keeps the first
            // account's id, so a later account on this device gets _dranenex_SelfAccount 0.
            if (!DranenexUser.ExistsAndroidDranenexId())
            {
                DranenexUser.SaveAndroidDranenexId(dranenexUser, macAddr);
            }
            Debug.Log("LoginOk~~~");
        }
	}

	/// <summary>
	/// Registers the callback.
	/// </summary>
	/// <param name="text">Text.</param>
	private void OnRegisterCallback(string text)
	{
		JsonData jsonData = JsonMapper.ToObject(text); 
		
		string resultType = (string)jsonData["resultType"];
		
		int iresultType = int.Parse(resultType);
		
		string code = "";
		string message = "";
		
		if(iresultType == (int)DranenexUser.LoginResult.RESULT_ERROR)
		{
			code = (string)jsonData["code"];
			message = (string)jsonData["message"];
		}
		// On a successful registration, the account is marked bound in memory only. It is not
		// saved to PlayerPrefs here.
		if(iresultType==(int)DranenexUser.LoginResult.RESULT_NEXT_WST)
		{
			dranenexUser._dranenex_isbind = 1;
		}
		if (OnRegister != null)		
			OnRegister(iresultType, code, message);

        // SelfAccount runs only when the result is RESULT_NEXT_WST. Unlike the ticket path,
        // SaveAndroidDranenexId here does not check ExistsAndroidDranenexId first.
        if (iresultType == (int)DranenexUser.LoginResult.RESULT_NEXT_WST && SelfAccount())
        {
            DranenexUser.SaveAndroidDranenexId(dranenexUser, macAddr);
        }
        // The game hears about the result after the OnRegister delegate. In the password-change
        // callback the order is the reverse.
        AbstractGame.ResponseRegistEmailCallBack(iresultType, code, message);
	}

	/// <summary>
	/// Modifs the passwold callback.
	/// </summary>
	/// <param name="text">Text.</param>
	private void OnModifPasswoldCallback(string text)
	{
		JsonData jsonData = JsonMapper.ToObject(text);  
		
		string resultType = (string)jsonData["resultType"];
		
		int iresultType = int.Parse(resultType);
		
		string code = "";
		string message = "";
		
		// The literal -1 and 1 are used here, not the DranenexUser.LoginResult members. A result
		// of 1 clears the saved password, so the next auto-login can't reuse the old one.
		if(iresultType == -1)
		{
			code = (string)jsonData["code"];
			message = (string)jsonData["message"];
		}
		if(iresultType == 1)
		{
			ClearPassword();
		}
		Debug.Log("OnModifPasswoldCallback"+iresultType);
		AbstractGame.ResponseModifyPWDListener(iresultType, code, message);
		if(OnModifPasswold != null)		
			OnModifPasswold(iresultType, code, message);
	}

	/// <summary>
	/// Binds the account callback ,,, 绑定账号
	/// </summary>
	/// <param name="text">绑定</param>
	private void OnBindAccountCallback(string text)
	{
		JsonData jsonData = JsonMapper.ToObject(text);  
		
		string resultType = (string)jsonData["resultType"];
		
		int iresultType = int.Parse(resultType);
		
		string code = "";
		string message = "";
		
		if(iresultType == -1)
		{
			code = (string)jsonData["code"];
			message = (string)jsonData["message"];
		}
		if(iresultType==1)
		{
			// On success, the id, username and email from the reply replace the in-memory values
			// as received, with no DecryptDES step. Nothing is saved to storage.
			dranenexUser._dranenex_id = (string)jsonData["dranenexId"];
			dranenexUser._dranenex_username = (string)jsonData["username"];
			dranenexUser.sp_email = (string)jsonData["email"];
		}
		
		if(OnBindAccount != null)		
			OnBindAccount(iresultType, code, message);
	}

	#endregion



	/// <summary>
	/// Gets the SSO URL.
	/// </summary>
	/// <returns>The SSO URL.</returns>
	/// <param name="relativePath">Relative path.</param>
	private string GetSSOUrl(string relativePath)
	{
		// Adds the path-style session parameter once Login has stored a session id. For path
		// mlogin and session abc the result is SSOPath + "mlogin;jsessionid=abc".
		string url = SSOPath + relativePath;

		if (_sessionId != null)
		{
			url += ";jsessionid=" + _sessionId;
		}

		return url;
	}

	/// <summary>
	/// The file sits in Application.persistentDataPath as loginInfo.dat. LoadWID tries it before
	/// PlayerPrefs.
	/// </summary>
	public string GetLoginDataPath(){
		string loginPath = null;
                
        loginPath = Application.persistentDataPath+"/loginInfo.dat"; 
		Debug.Log("////account file : "+loginPath+"/"+Application.persistentDataPath+"/"+Application.dataPath);
		return loginPath;
	}
	/// <summary>
	/// Runs only when no user is loaded. Saved data is looked up in order: the loginInfo.dat file,
	/// then PlayerPrefs, then the Android id file. Only the first two supply WTGT and password, and
	/// the Android file is used only when both return null.
	/// </summary>
	private void LoadWID()
	{
		string loginPath = GetLoginDataPath();
		if(dranenexUser==null)
		{
			dranenexUser = new DranenexUser();
			//重画逻辑，先从XX目录里读，读不到在从Prefs里读
			DranenexUser savedUser =null;
			savedUser = DranenexUser.LoadDranenexUserXX(loginPath);
			if(savedUser==null){
				savedUser = DranenexUser.LoadDranenexUserFormPlayerPrefs();
			}
			if(savedUser!=null)
			{
				dranenexUser._dranenex_id = savedUser._dranenex_id;
				dranenexUser._dranenex_WTGT = savedUser._dranenex_WTGT;
				dranenexUser._dranenex_wsPassword = savedUser._dranenex_wsPassword;
			}
			if(savedUser==null && DranenexUser.ExistsAndroidDranenexId()){
				DranenexUser androidDranenexUser =DranenexUser.LoadAndroidDranenexId(macAddr);
				//使用androidDranenexId记录sdc中登录ID.
				if(androidDranenexUser!=null)
				{
					dranenexUser._dranenex_id = androidDranenexUser._dranenex_id;
					dranenexUser._dranenex_wsmail = androidDranenexUser._dranenex_wsmail;
				}
			}
			// Fixed configuration and device values are written on every fresh build of the user.
			// This overwrites anything the saved data held for these fields.
			dranenexUser._dranenex_appid = appId ;
			dranenexUser._dranenex_app_secret = appKey;
			dranenexUser._dranenex_device_model = SystemInfo.deviceModel;
			dranenexUser._dranenex_lang = lang;
			dranenexUser._dranenex_macid = macAddr;
			dranenexUser._dranenex_platform = platform;
			dranenexUser._dranenex_service = URL_MY_Seivice;
			dranenexUser._dranenex_version = SDK_VERSION;
			dranenexUser._dranenex_source = DRANENEX_SOURCE;
			dranenexUser._dranenex_source_area = SOURCE_AREA;
			//cur device info
			dranenexUser._dranenex_androidID = _AndroidID;
			dranenexUser._dranenex_IMEI = _AndroidIMEI;
			dranenexUser._dranenex_SimSerialNumber = _AndroidSimSerialNumber;
			// Must come after the id is restored, because DeviceID returns _dranenex_id. If no
			// saved source gave an id, the field gets whatever a new DranenexUser holds.
			dranenexUser._dranenex_device_id = DeviceID();
		}
	}
    /// <summary>
    /// Gets the device I.
    /// </summary>
    /// <returns>The device I.</returns>
    public string DeviceID()
    {
        // Returns the account id, not a hardware identifier, and reads dranenexUser directly. It
        // cannot run while dranenexUser is null.
        return dranenexUser._dranenex_id;
    }

	/// <summary>
	/// Clears the password.
	/// </summary>
	public void ClearPassword(){
		// Empties the password and saves the whole user to PlayerPrefs at once. The cleared value
		// replaces any saved password from CheckTicket.
		dranenexUser._dranenex_wsPassword = "";
		DranenexUser.SaveDranenexUserToPlayerPrefs(dranenexUser);
	}
}


	
	public class DranenexSPUser
	{

		/// <summary>
		/// The sp_type.
		/// </summary>
		public string sp_type;
		/// <summary>
		/// The sp_user identifier.
		/// </summary>
		public string sp_userId;
		/// <summary>
		/// The name of the sp_user.
		/// </summary>
		public string sp_username;
		
		public DranenexSPUser(){
			// Clear sets all three fields to empty strings, so a new instance never holds null.
			// ToString then prints empty values rather than nothing.
			Clear();
		}
		
		/// <summary>
		/// Clear runs first, but each field is then set from the arguments, so a null argument
		/// stays null.
		/// </summary>
		public DranenexSPUser(string type,string uid,string name){
			Clear();
			sp_type = type;
			sp_userId = uid;
			sp_username = name;
		}
		
		public void Clear(){
			sp_type = "";
			sp_userId = "";
			sp_username = "";
		}
		
		public override string ToString()
		{
			// Each field is put on its own line with a leading newline, for log output.
			string str = "";
			str += "\n sp_type = " + sp_type;
			str += "\n sp_userId = " + sp_userId;
			str += "\n sp_username = " + sp_username;
			return str;
		}
	}
