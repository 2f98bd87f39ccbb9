using UnityEngine;

using LitJson;


/// <summary>
/// Bridges the HuaWei SDK's own login to the current Android activity.
/// </summary>
public class AndroidHuaWeiPlugin : MonoBehaviour {

    /// <summary>
    /// Sent by the e-mail login screen's back button: the SDK's login opens instead.
    /// </summary>
    void SDK_doLogin()
    {
        JsonData data = new JsonData();
        data["gameObject"] = gameObject.name;
        AndroidJavaObject activity = RalvotraAndroidPlugin.GetCurrentActivity();
        activity.Call("login", new object[] { data.ToJson() });
    }
}
