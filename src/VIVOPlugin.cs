/*
 * Bridges an account and payment service through the current Android activity. Requests serialize
 * a LitJson object and pass it to a named activity method. Replies arrive as strings at the
 * private underscore-prefixed methods, which parse them with CommonUtil.Str2Dic. Login state lives
 * only in uid. Each public Action fires once on its matching reply and is then set to null, so
 * callers must assign it again before every request.
 */
using CParamList = System.Collections.Generic.Dictionary<string, string>;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;


public class VIVOPlugin : MonoBehaviour
{
    public System.Action<string> OnLoginRequestCallback;
    public System.Action<string> OnPayCallBack;
    /** 退出登录回调 */
    public System.Action OnSessionInvalide;
    public System.Action OnLogoutBack;
    public System.Action<CParamList> OnUpdateBack;
    private string uid = "";
    /// <summary>
    /// Searches loaded objects on every call and returns null when none is active.
    /// </summary>
    public static VIVOPlugin Instance()
    {
        return FindObjectOfType(typeof(VIVOPlugin)) as VIVOPlugin;
    }

    /// <summary>
    /// Renaming the object to the class name gives requests a fixed name to send in their
    /// gameObject field, so this must run before Login or Pay.
    /// </summary>
    void Awake()
    {
        gameObject.name = this.GetType().Name;
        DontDestroyOnLoad(gameObject);
    }

    public bool IsLogin()
    {
        return !string.IsNullOrEmpty(uid);
    }

    /// <summary>
    /// Sends this object's name plus three handler names, which must keep matching the private
    /// methods below. This only works on an Android build, since GetCurrentActivity returns null
    /// elsewhere.
    /// </summary>
    public void Login()
    {
        JsonData data = new JsonData();
        data["gameObject"] = gameObject.name;
        data["callBack"] = "_LoginBack";
        data["sessionInvalide"] = "_SessionInvalideBack";
        data["logoutBack"] ="_LogoutBack";

        AndroidJavaObject act = RalvotraAndroidPlugin.GetCurrentActivity();
        act.Call("Login", data.ToJson());
    }

    /// <summary>
    /// Only an error_code of exactly "success" updates uid. Any other code leaves it unchanged, so
    /// the callback gets the previous uid, or an empty string before any login. The dictionary
    /// indexer throws when a key is absent.
    /// </summary>
    void _LoginBack(string data)
    {
        
        Debug.LogError("jin ru longinback 0000000000");
        CParamList ret = CommonUtil.Str2Dic(data);
        string errorCode = ret["error_code"];
        if (errorCode.Equals("success"))
        {
            this.uid = ret["uid"];
            Debug.LogError("it is success================");
        }
        if (OnLoginRequestCallback != null)
        {
            OnLoginRequestCallback(uid);
            OnLoginRequestCallback = null;
        }
    }


    void _SessionInvalideBack(string data)
    {
        if (OnSessionInvalide != null)
        {
            OnSessionInvalide();
            OnSessionInvalide = null;
        }
    }

    public void AccountManage()
    {
        AndroidJavaObject act = RalvotraAndroidPlugin.GetCurrentActivity();
        act.Call("account", "");
    }

    public void Pay(string orderId,
        string price,
        string productName,
        string paydesc,
        string gameBiName,
        string vivoOrder,
        string vivoSign)
    {
        JsonData data = new JsonData();
        data["gameObject"] = gameObject.name;
        data["callBack"] = "_PayBack";
        data["orderId"] = orderId;
        data["price"] = price;
        data["productName"] = productName;
        data["paydesc"] = paydesc;
        data["gameBiName"] = gameBiName;
        data["vivoOrder"] = vivoOrder;
        data["vivoSignature"] = vivoSign;

        AndroidJavaObject act = RalvotraAndroidPlugin.GetCurrentActivity();
        act.Call("recharge", data.ToJson());
    }

    /// <summary>
    /// Maps the numeric error_code to a localized message, shows it in a tip box, and passes that
    /// text, not the code, to OnPayCallBack. For example, "6001" selects the cancel message, and an
    /// unlisted code such as "1" falls to the default key. Convert.ToInt32 throws when the code is
    /// not an integer string.
    /// </summary>
    void _PayBack(string data)
    {
        Debug.LogError("-------------------------------" + data);
        CParamList ret = CommonUtil.Str2Dic(data);
        string errorCode = ret["error_code"];
        string msg = "";
        int code = System.Convert.ToInt32(errorCode);
        switch (code)
        {
            case 4006:
                msg = I18NManager.Instance.GetProp("huawei.pay.rsa.error");
                TipBoxCtrl.Instance.Show(msg);
                break;
            case 6001:
                Debug.LogError("this is cancel");
                msg = I18NManager.Instance.GetProp("dranenex.shezhou.cancel");
                TipBoxCtrl.Instance.Show(msg);
                break;
            case 6000:
                msg = I18NManager.Instance.GetProp("dranenex.alipay.6000");
                TipBoxCtrl.Instance.Show(msg);
                break;
            case 9000:
                msg = I18NManager.Instance.GetProp("360.buy.message.finish");
                TipBoxCtrl.Instance.Show(msg);
                Debug.LogError("this is success");
                break;
            default:
                msg = I18NManager.Instance.GetProp("pay.mi.card.faild.20000");
                TipBoxCtrl.Instance.Show(msg);
                break;
        }

        if (OnPayCallBack != null)
        {
            OnPayCallBack(msg);
            OnPayCallBack = null;
        }
    }

    public void UpdateVersion()
    {
        JsonData data = new JsonData();
        data["callBack"] = "_UpdateBack";

        AndroidJavaObject act = RalvotraAndroidPlugin.GetCurrentActivity();
        Debug.Log("UpdateVersion==============" + act);
        act.Call("update", data.ToJson());
    }

    /// <summary>
    /// The whole parsed reply goes to the handler; with no handler set, the reply is parsed and
    /// dropped.
    /// </summary>
    void _UpdateBack(string data)
    { 
        CParamList ret = CommonUtil.Str2Dic(data);
        if (OnUpdateBack != null)
        {
            Debug.Log("_UpdateBack==============" + MiniJsonExtensions.toJson(ret));
            OnUpdateBack(ret);
            OnUpdateBack = null;
        }
    }

    /// <summary>
    /// uid is not cleared here, so IsLogin stays true until the logout reply reaches _LogoutBack.
    /// </summary>
    public void Logout()
    {
        AndroidJavaObject act = RalvotraAndroidPlugin.GetCurrentActivity();
        act.Call("Logout", "");
    }
    
    void _LogoutBack(string muid)
    {
        Debug.Log("duoku _LogoutBack = " + muid);
        uid = "";
        if (OnLogoutBack != null)
        {
            OnLogoutBack();
            OnLogoutBack = null;
        }
    }
}
