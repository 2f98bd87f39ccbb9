using UnityEngine;
using UJNet;

/// <summary>
/// Holds the game's one NetClient and hands it the answers of its requests on the main thread.
/// </summary>
public class UJNetManager : MonoBehaviour
{
    private static UJNetManager mInstance;

    public static UJNetManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType(typeof(UJNetManager)) as UJNetManager;
                if (mInstance == null)
                {
                    GameObject go = new GameObject("UJNetManager");
                    DontDestroyOnLoad(go);
                    mInstance = go.AddComponent(typeof(UJNetManager)) as UJNetManager;
                }
            }
            return mInstance;
        }
    }

    private NetClient client = new NetClient();

    public NetClient Client
    {
        get { return client; }
    }

    void Update()
    {
        client.Dispatch();
    }

    void OnDestroy()
    {
        mInstance = null;
    }
}
