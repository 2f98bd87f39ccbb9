/*
 * Wraps an Android SDK's login, account, payment and logout behind a Unity component that persists
 * across scenes. Each public method sends a JSON string to a method of the current Android
 * activity. Replies come back as strings into the underscore methods, which parse them with
 * CommonUtil.Str2Dic and compare error_code with "success". Only Login sends this object's name
 * and the reply method names; Account, Pay and Logout send no reply target of their own. The
 * login, pay and logout handlers are cleared after they fire, so callers set them again before
 * every request.
 */
using UnityEngine;
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

using System.Collections.Generic;
using LitJson;


public class DangLePlugin : MonoBehaviour
{
    
    /// <summary>
    /// Null until a successful login and "" after a successful logout; IsLogin treats both as
    /// logged out.
    /// </summary>
    private string uid = null;

    //Login Access
    public Action<string> OnLoginRequestCallback;

    //Pay Callback
    public Action<bool> OnPayCallBack;
    public Action<bool, string> OnLogoutBack;

    public Action<bool, string> OnAccountBack;

    public static DangLePlugin Instance()
    {
        // Returns the first loaded active instance, or null when none exists; nothing here creates
        // one.
        return FindObjectOfType(typeof(DangLePlugin)) as DangLePlugin;
    }

    void Awake()
    {
        // Renamed to "DangLePlugin" because this name is what Login sends as the target for
        // replies.
        gameObject.name = GetType().Name;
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
        data["callBackLogin"] = "_LoginBack";
        data["callBackLogout"] = "_LogoutBack";
        data["callBackAccount"] = "_AccountBack";
        data["callBackPay"] = "_PayBack";

        AndroidJavaObject activity = RalvotraAndroidPlugin.GetCurrentActivity();
        activity.Call("login", new object[] { data.ToJson() });
    }
    void _LoginBack(string data)
    {
        Dictionary<string, string> result = CommonUtil.Str2Dic(data);

        // A reply without error_code makes the dictionary indexer throw KeyNotFoundException.
        string status = result["error_code"];
        if (status.Equals("success"))
        {
            uid = result["uid"];
        }

        if (null != OnLoginRequestCallback)
        {
			// On failure uid keeps its previous value, so the callback gets null if no login has
			// ever succeeded.
			OnLoginRequestCallback(uid);
            OnLoginRequestCallback = null;
        }

    }

    public void Account()
    {
        AndroidJavaObject activity = RalvotraAndroidPlugin.GetCurrentActivity();
        activity.Call("account", new object[] { "" });
    }

    void _AccountBack(string data)
    {
        Dictionary<string, string> result = CommonUtil.Str2Dic(data);

        string status = result["error_code"];
        if (!status.Equals("success"))
        {
            if (null != OnAccountBack)
            {
                // A failed account reply only drops the registered handler without invoking it; a
                // success reply leaves it in place.
                OnAccountBack = null;
            }
        }

    }

    public void Pay(string orderId, string price, string paydesc)
    {
        JsonData data = new JsonData();
        data["orderId"] = orderId;
        data["des"] = paydesc;
        data["price"] = price;


        AndroidJavaObject activity = RalvotraAndroidPlugin.GetCurrentActivity();
        activity.Call("pay", new object[] { data.ToJson() });
    }

    void _PayBack(string data)
    {
        Dictionary<string, string> result = CommonUtil.Str2Dic(data);

        string status = result["error_code"];
        bool isSuccess = false;
        if (status.Equals("success"))
        {
            isSuccess = true;
        }

        if (null != OnPayCallBack)
        {
            OnPayCallBack(isSuccess);
            OnPayCallBack = null;
        }

    }

    public void Logout() 
    {
        AndroidJavaObject activity = RalvotraAndroidPlugin.GetCurrentActivity();
        activity.Call("logout", new object[] { "" });

    }

    void _LogoutBack(string data) 
    {
        Dictionary<string, string> result = CommonUtil.Str2Dic(data);

        string status = result["error_code"];

        bool isSuccess = false;
        string message = "";
        if (status.Equals("success"))
        {
            isSuccess = true;
            uid = "";
        }
        else
        {
            isSuccess = false;
            // err_msg is read only on failure, so a success reply need not carry it.
            message = result["err_msg"];
        }

        if (null != OnLogoutBack)
        {
            OnLogoutBack(isSuccess, message);
            OnLogoutBack = null;
        }
    }
}
