// Stand-in for the phone's Java side: the game's Android plug-in cn.ralvotra.plugin.RalvotraPlugin.
// The device's values (stubs/device.txt) come back as JSON by UnitySendMessage on a later frame.
using System.IO;
using LitJson;
using UnityEngine;

namespace Phone
{
    public class RalvotraPlugin
    {
        public static RalvotraPlugin instance() { return new RalvotraPlugin(); }

        static string SdCard { get { return Path.Combine(Application.persistentDataPath, Device.Get("sdCard")); } }

        static void Answer(string modeName, string funName, JsonData values) { Engine.UnitySendMessage(modeName, funName, values.ToJson()); }

        public void DeviceInfo(string modeName, string funName)
        {
            JsonData info = new JsonData();
            info["macAddress"] = Device.Get("mac");
            info["imei"] = Device.Get("imei");
            info["androidID"] = Device.Get("androidId");
            info["sdCard"] = SdCard;
            info["simSerialNumber"] = Device.Get("simSerialNumber");
            Answer(modeName, funName, info);
        }

        public void getMac(string modeName, string funName)
        {
            JsonData info = new JsonData();
            info["macAddress"] = Device.Get("mac");
            Answer(modeName, funName, info);
        }

        public void getSDCard(string modeName, string funName)
        {
            JsonData info = new JsonData();
            info["sdCard"] = SdCard;
            Answer(modeName, funName, info);
        }

        // No process of the blacklist runs on this phone.
        public void checkBlackListProgress(string modeName, string funName, string blacklist)
        {
            JsonData found = new JsonData();
            found.SetJsonType(JsonType.Array);
            Answer(modeName, funName, found);
        }

        public string GetNetworkType() { return Device.Get("networkType"); }

        public Activity getActivity() { return Activity.Current; }

        public void makeToast(string message, string time) { Debug.Log("[phone] toast: " + message); }

        public object createObject(string className) { return AndroidJavaObject.Create(className); }

        public object invokeClazzStaticMethod(string className, string methodName) { return new AndroidJavaClass(className).CallStatic<AndroidJavaObject>(methodName); }

        public void startActivity(string className) { Debug.Log("[phone] start activity " + className); }

        public void startActivity(string className, string flags, string param, string[] datas) { Debug.Log("[phone] start activity " + className + " " + param); }
    }
}
