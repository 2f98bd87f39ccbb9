/*
 * Wraps another Android SDK's login, account management, recharge, version update and logout
 * behind a Unity component that persists across scenes. Login hands the activity this object's
 * name and the reply methods for login, session expiry and logout. Pay and UpdateVersion each pass
 * their own reply method. Replies arrive as strings in the underscore methods, and every public
 * Action is invoked once and then cleared.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;


public class DuoKuPlugin : MonoBehaviour {

    private string uid = "";//保存登录后获取的UID
    
    //Login Access
    public Action<string> OnLoginRequestCallback;
    
    //Pay Callback
    public Action<string> OnPayCallBack;
    
    public Action OnSessionInvalide;
    
    public Action OnLogoutBack;
    public Action<Dictionary<string, string>> OnUpdateBack;
    
    public static DuoKuPlugin Instance()
    {
             return FindObjectOfType(typeof(DuoKuPlugin)) as DuoKuPlugin;       
    }
    
    void Awake()
    {
        // Renamed to "DuoKuPlugin", which is the name Login sends as the target for replies.
        gameObject.name=GetType().Name;
        DontDestroyOnLoad(gameObject);
    }
    
    public bool IsLogin()
    {
        return !string.IsNullOrEmpty(uid);
    }

    public void Login()
    {
        JsonData data = new JsonData();
        data["gameObject"] = gameObject.name;
        data["callBack"] = "_LoginBack";
        data["sessionInvalide"] = "_SessionInvalideBack";
        data["logoutBack"] = "_LogoutBack";

    
        AndroidJavaObject activity = RalvotraAndroidPlugin.GetCurrentActivity();
        activity.Call("Login", new object[]{ data.ToJson() }); 
    }
    void _LoginBack(string data)
    {
        Dictionary<string, string> result = CommonUtil.Str2Dic(data);

        string status = result["error_code"];
        if (status.Equals("success"))
        {
            uid = result["uid"];
        }
        
        if (null != OnLoginRequestCallback)
        {
			// uid starts empty and is only overwritten on "success", so after a failure the
			// callback receives the previous value, or "" if none.
			OnLoginRequestCallback(uid);
            
            OnLoginRequestCallback = null;
        }
    
    }
    
    /// <summary>
    /// Fires only if OnSessionInvalide was set; the reply text is ignored and uid is left
    /// unchanged.
    /// </summary>
    void _SessionInvalideBack(string data)
    {    
        if (null != OnSessionInvalide)
        {
            OnSessionInvalide();
            
            OnSessionInvalide = null;
        }
    
    }
    public void AccountManage() 
    {
        AndroidJavaObject activity = RalvotraAndroidPlugin.GetCurrentActivity();
        activity.Call("account", new object[] { "" });
        
    }
    public void Pay(string orderId, string price, string ratio, string paydesc,string gameBiName)
    {
        JsonData data = new JsonData();
        data["callBack"] = "_PayBack";
        data["orderId"] = orderId;
        data["price"]=price;
        data["ratio"]=ratio;
        data["paydesc"]=paydesc;
        data["gameBiName"]=gameBiName;
        AndroidJavaObject activity = RalvotraAndroidPlugin.GetCurrentActivity();
        activity.Call("recharge", new object[] { data.ToJson() });
    }
    void _PayBack(string data)
    {
        // The raw reply is passed on unparsed, so the caller decides whether it means success.
        if (null != OnPayCallBack)
        {
            OnPayCallBack(data);
            
            OnPayCallBack = null;
        }   
    }
    

    public void UpdateVersion() 
    {

        JsonData data = new JsonData();

        data["callBack"] = "_UpdateBack";
        AndroidJavaObject activity = RalvotraAndroidPlugin.GetCurrentActivity();
        Debug.Log("UpdateVersion=============="+activity);
        activity.Call("update", new object[] { data.ToJson() });   
    }
    
    void _UpdateBack(string data)
    {

        // Parsed even when no handler is set; the dictionary goes to OnUpdateBack unchanged.
        Dictionary<string, string> result = CommonUtil.Str2Dic(data);

        if (null != OnUpdateBack)
        {
            Debug.Log("_UpdateBack=============="+result.toJson());
            OnUpdateBack(result);

            OnUpdateBack = null;
        }
    }

    public void Logout()
    {
        AndroidJavaObject activity = RalvotraAndroidPlugin.GetCurrentActivity();
        activity.Call("Logout", new object[] { "" });
    }

    void _LogoutBack(string muid)
    {
		Debug.Log("duoku _LogoutBack = " + muid);

        // uid is cleared whatever the reply says; the argument is only logged.
        uid = "";

        if (null != OnLogoutBack)
        {
            OnLogoutBack();

            OnLogoutBack = null;
        }
    }
}
