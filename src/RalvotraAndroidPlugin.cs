using UnityEngine;

public class RalvotraAndroidPlugin
{
#if UNITY_ANDROID
    static AndroidJavaObject _plugin;

    static RalvotraAndroidPlugin()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        using (AndroidJavaClass jc = new AndroidJavaClass("cn.ralvotra.plugin.RalvotraPlugin"))
            _plugin = jc.CallStatic<AndroidJavaObject>("instance");
    }

    public static void GetMacAddress(string modeName, string funName)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        Debug.Log("GetMacAddress ");
        _plugin.Call("getMac", modeName, funName);
    }

    public static void Android_DeviceInfo(string modeName, string funName)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            Debug.Log("RalvotraAndroidPlugin Android_DeviceInfo() - App Platform<" + Application.platform + "> Run Platform<" + RuntimePlatform.Android + ">");
            return;
        }
        Debug.Log("DeviceInfo  ");
        _plugin.Call("DeviceInfo", modeName, funName);
    }

    public static void GetSDCardPath(string modeName, string funName)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        _plugin.Call("getSDCard", modeName, funName);
    }

    public static void CheckBlacklistProgress(string modeName, string funName, string blacklist)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        Debug.Log("send check " + blacklist);
        _plugin.Call("checkBlackListProgress", modeName, funName, blacklist);
    }

    public static AndroidJavaObject GetCurrentActivity()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return null;
        }
        AndroidJavaObject activity = _plugin.Call<AndroidJavaObject>("getActivity");
        return activity;
    }


    public static void MakeAndroidToast(string toastMessage, int time)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        Debug.Log("_plugin.Call( makeAndroidToast)");
        _plugin.Call("makeToast", toastMessage, System.Convert.ToString(time));
        Debug.Log("_plugin.Call( makeAndroidToast) run complete");
    }

    public static AndroidJavaObject CreateJavaObject(string className)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            Debug.Log("Can not CreateJavaObject " + className + " , because is not android platform");
            return null;
        }
        Debug.Log("RalvotraAndroidPlugin.createJavaObject run");
        AndroidJavaObject activity = _plugin.Call<AndroidJavaObject>("createObject", className);
        if (activity == null) Debug.Log("RalvotraAndroidPlugin.CreateJavaObject is null and class name : " + className);
        else Debug.Log("RalvotraAndroidPlugin.CreateJavaObject is  not null and class name : " + className + " object name : " + activity.ToString()); 
        return activity;
    }

    public static AndroidJavaObject InvokeClazzStaticMethod(string className, string methodName)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            Debug.Log("InvokeClazzStaticMethod null");
            return null;
        }
        Debug.Log("RalvotraAndroidPlugin.InvokeClazzStaticMethod run");
        AndroidJavaObject activity = _plugin.Call<AndroidJavaObject>("invokeClazzStaticMethod", className, methodName);
        if (activity == null) Debug.Log("RalvotraAndroidPlugin.InvokeClazzStaticMethod is null");
        else Debug.Log("RalvotraAndroidPlugin.InvokeClazzStaticMethod is  not null and name : " + activity.ToString());
        return activity;
    }
    public static void StartActivity(string className)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        Debug.Log("RalvotraAndroidPlugin.StartActivity run");
        _plugin.Call("startActivity", className);
        Debug.Log("RalvotraAndroidPlugin.StartActivity  end ");
    }

    public static void StartActivity(string className, string flagStr, string param, params string[] datas)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        _plugin.Call("startActivity", className, flagStr, param, datas);
    }
#endif
}
