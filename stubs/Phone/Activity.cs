// Stand-in for the phone's Java side: the game's Android activity, with its package info and the
// channel SDK calls the plug-in scripts make on it. The SDKs answer as their Java side does, by
// UnitySendMessage on a later frame, to the gameObject and method named in the call's JSON, or
// to those that the same SDK's Login named: a login succeeds for the phone's SDK account (sdkUid),
// a payment answers unpaid, as no store is here. A channel's app holds one SDK; here the game's
// plug-in script that makes a call tells whose SDK it is.
using System.Collections.Generic;
using System.Diagnostics;
using LitJson;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Phone
{
    public class Activity
    {
        static Activity current;
        readonly Dictionary<string, JsonData> loginCalls = new Dictionary<string, JsonData>();

        internal static Activity Current { get { return current ?? (current = new Activity()); } }

        internal static void Reset() { current = null; }

        public string getPackageName() { return Device.Get("packageName"); }

        public PackageManager getPackageManager() { return new PackageManager(); }

        static string Read(JsonData data, params string[] keys)
        {
            foreach (string key in keys)
                if (data.IsObject && data.ContainsKey(key) && data[key] != null) return data[key].ToString();
            return null;
        }

        // The plug-in script that calls: the first game script on the stack.
        static string Sdk()
        {
            foreach (StackFrame frame in new StackTrace().GetFrames())
            {
                System.Type type = frame.GetMethod() == null ? null : frame.GetMethod().DeclaringType;
                if (type != null && typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly != typeof(MonoBehaviour).Assembly) return type.Name;
            }
            return "";
        }

        void Answer(string what, string json, string answer, params string[] callbackKeys)
        {
            JsonData data = string.IsNullOrEmpty(json) ? new JsonData() : JsonMapper.ToObject(json);
            JsonData loginCall;
            if (!loginCalls.TryGetValue(Sdk(), out loginCall)) loginCall = new JsonData();
            string gameObject = Read(data, "gameObject") ?? Read(loginCall, "gameObject");
            string callback = Read(data, callbackKeys) ?? Read(loginCall, callbackKeys);
            Debug.Log("[sdk] " + what + " " + json);
            if (gameObject == null || callback == null) Debug.LogWarning("[sdk] " + what + ": no callback named");
            else Engine.UnitySendMessage(gameObject, callback, answer);
        }

        public void Login(string json)
        {
            loginCalls[Sdk()] = JsonMapper.ToObject(json);
            Answer("login", json, "error_code=success&uid=" + Device.Get("sdkUid"), "callBack", "callBackLogin", "loginCallBack");
        }

        public void login(string json) { Login(json); }

        public void account(string json) { Answer("account", json, "error_code=success", "callBackAccount"); }

        public void recharge(string json) { Answer("pay", json, "error_code=6001&err_msg=canceled", "callBack", "callBackPay", "payCallBack"); }

        public void pay(string json) { recharge(json); }

        public void update(string json) { Answer("update", json, "error_code=0&type=0", "callBack"); }

        public void Logout(string json) { Answer("logout", json, "error_code=success", "logoutBack", "callBackLogout", "LogoutCallBack"); }

        public void logout(string json) { Logout(json); }

        public void CreateRole(string json) { Debug.Log("[sdk] role created " + json); }
    }

    public class PackageManager
    {
        public PackageInfo getPackageInfo(string packageName, int flags) { return new PackageInfo(); }
    }

    public class PackageInfo
    {
        public string versionName = Device.Get("versionName");
        public int versionCode = int.Parse(Device.Get("versionCode"));
    }
}
