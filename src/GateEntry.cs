/*
 * Gathers device identifiers and publishes them into ScopeHolder.attr before game-specific
 * start-up runs. OnInit starts the chain: InitContext asks the Android plugin for device info and
 * records Unity's device id. The plugin answers through SDK_BackCall_DeviceInfo, which parses the
 * JSON, writes the values out and only then calls the virtual Init. The loaded method is a
 * one-shot player-info listener.
 */
using UnityEngine;
using LitJson;

public class GateEntry : MonoBehaviour
{
    protected string macAddr;
    protected string udid;
    protected string androidSDCardPath;

    //针对design手机，mac地址相同问题
    private string _AndroidIMEI;
    private string _AndroidSimSerialNumber;
    private string _AndroidID;
    private string _IosOpenUDID;
    private string _IosAdvertisingID;
    private string _IosForVendorID;

    protected static AbstractGame AbstractGame { get { return AbstractGameDefine.AbstractGame; } }

    private void InitContext()
    {
        Debug.Log("GateEntry InitContext() begin");
        // The second argument names the handler below as a string, so renaming
        // SDK_BackCall_DeviceInfo breaks the reply.
        RalvotraAndroidPlugin.Android_DeviceInfo(gameObject.name, "SDK_BackCall_DeviceInfo");
        this.udid = SystemInfo.deviceUniqueIdentifier;

        Debug.Log("GateEntry InitContext() end");
    }

    private void SDK_BackCall_DeviceInfo(string jsonStr)
    {//for anroid
        Debug.Log(jsonStr);
        JsonData json = JsonMapper.ToObject(jsonStr);
        if (json != null)
        {
            macAddr = (string)json["macAddress"];
            _AndroidIMEI = (string)json["imei"];
            _AndroidID = (string)json["androidID"];
            androidSDCardPath = (string)json["sdCard"];
            _AndroidSimSerialNumber = (string)json["simSerialNumber"];
        }
        
        // Publishing runs even when parsing gives null, so the keys get whatever the fields held
        // before.
        UpdateDeviceInfo();
        Init();
    }

    private void UpdateDeviceInfo()
    {
        // 保险起见
        ScopeHolder.attr["macaddr"] = macAddr == null ? "" : macAddr;
        // Reads the id straight from SystemInfo rather than from the udid field.
        ScopeHolder.attr["udid"] = SystemInfo.deviceUniqueIdentifier;
        ScopeHolder.attr["android_sdcard_path"] = androidSDCardPath;

        //面对设计手机mac地址相同问题

        ScopeHolder.attr["ADD_IMEI"] = _AndroidIMEI;
        ScopeHolder.attr["ADD_SimSerialNumber"] = _AndroidSimSerialNumber;
        ScopeHolder.attr["ADD_ID"] = _AndroidID;
    }

    public void OnInit()
    {
        Debug.Log(GetType().FullName + ".OnInit() begin");
        InitContext();
        Debug.Log(GetType().FullName + ".OnInit() end");
    }

    public virtual void Init()
    {
        Debug.Log ("---------------------------" + Application.dataPath);
    }

    public virtual void CheckAccount(bool check)
    {
    }

    public void loaded(IPlayerInfo player)
    {
        // Unregisters itself first so the after-load hook runs once per registration.
        AbstractGameDefine.AbstractGame.RemovePlayerInfoLoadedListener (loaded);
        AbstractGameDefine.AbstractGame.OnAfterPlayerInfoLoaded ();
    }
}
