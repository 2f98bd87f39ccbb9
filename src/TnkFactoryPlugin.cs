using UnityEngine;

public class TnkFactoryPlugin : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(gameObject);
        TouchTnkAd();
    }

    public static void TouchTnkAd()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
#if UNITY_ANDROID
    AndroidJavaObject tnkPlugin = RalvotraAndroidPlugin.CreateJavaObject("com.tstore.dev.sg.AdTstoreTnk");
    tnkPlugin.Call("init");
#endif
    }
}
