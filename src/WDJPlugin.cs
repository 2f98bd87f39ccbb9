/*
 * Bridges another account and payment service through the current Android activity. It sends
 * LitJson requests and takes string replies in private handlers that parse them with
 * CommonUtil.Str2Dic. Login registers all three reply handlers at once, so it must come before Pay
 * and Logout. uid holds login state, and each public Action fires once per reply and is then
 * cleared.
 */
using CParamList = System.Collections.Generic.Dictionary<string, string>;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class WDJPlugin : MonoBehaviour
{
      public System.Action<string> OnLoginRequestCallback;
      public System.Action<bool> OnPayCallBack;
      public System.Action<bool,string> OnLogoutBack;
      /// <summary>
      /// Starts as null rather than empty; IsLogin treats both as logged out, but a failed first
      /// login passes null to OnLoginRequestCallback.
      /// </summary>
      private string uid;
      public static WDJPlugin Instance()
      {
            return FindObjectOfType(typeof(WDJPlugin)) as WDJPlugin;
      }

      void Awake()
      {
            gameObject.name = this.GetType().Name;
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
            // The pay and logout handler names are sent only here, since Pay and Logout send none.
            data["loginCallBack"] = "_LoginBack";
            data["payCallBack"] = "_PayBack";
            data["LogoutCallBack"]="_LogoutBack";
            AndroidJavaObject act = RalvotraAndroidPlugin.GetCurrentActivity();
            act.Call("Login", data.ToJson());
      }

      void _LoginBack(string data)
      {
           CParamList ret = CommonUtil.Str2Dic(data);
            string errorCode = ret["error_code"];
            if (errorCode.Equals("success"))
            {
                  this.uid = ret["uid"];
            }
            if (OnLoginRequestCallback != null)
            {
                  OnLoginRequestCallback(uid);
                  OnLoginRequestCallback = null;
            }
      }

      public void Pay(string orderId,
      string price,
      string paydesc,
      string gameName)
      {
          JsonData data = new JsonData();
            data["gameName"] = gameName;
            data["orderId"] = orderId;
            data["des"] = paydesc;
            data["money"] = price;
            AndroidJavaObject act = RalvotraAndroidPlugin.GetCurrentActivity();
            act.Call("pay", data.ToJson());
      }

      /// <summary>
      /// Success only when error_code equals "success" exactly, including case; any other value
      /// reports false.
      /// </summary>
      void _PayBack(string data)
      {
          CParamList ret = CommonUtil.Str2Dic(data);
            string errorCode = ret["error_code"];
            bool isSuccess;
            if (errorCode.Equals("success"))
            {
                  isSuccess = true;
            }
            else
            {
                  isSuccess = false;
            }
            if (OnPayCallBack != null)
            {
                  OnPayCallBack(isSuccess);
                  OnPayCallBack = null;
            }
      }

      /// <summary>
      /// Clears uid at once, before any reply, so IsLogin is false even if the logout later fails.
      /// </summary>
      public void Logout()
      {
            AndroidJavaObject act = RalvotraAndroidPlugin.GetCurrentActivity();
            act.Call("Logout", "");
            this.uid = "";
      }

      /// <summary>
      /// On failure the reply must carry an errormsg key, because the indexer throws otherwise. On
      /// success errormsg stays empty.
      /// </summary>
      void _LogoutBack(string data)
      {
            CParamList ret = CommonUtil.Str2Dic(data);
            string errorCode = ret["error_code"];
            bool isSuccess;
            string errormsg="";
            if (errorCode.Equals("success"))
            {
                this.uid = "";
                isSuccess = true;
            }
            else
            {
                  isSuccess = false;
                 errormsg=ret["errormsg"];
            }
            if (OnLogoutBack != null)
            {
                OnLogoutBack(isSuccess,errormsg);
                OnLogoutBack = null;
            }
      }
      /// <summary>
      /// Unlike the other requests here, this returns silently off Android instead of calling into
      /// a null activity.
      /// </summary>
      public void CreateRole(string gameZone,string roleName)
      {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        JsonData data = new JsonData();
        data["gameZone"] = gameZone;
        data["roleName"] = roleName;
        AndroidJavaObject act = RalvotraAndroidPlugin.GetCurrentActivity();
        act.Call("CreateRole", data.ToJson());
      }
}
