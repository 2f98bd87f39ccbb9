using UnityEngine;

/// <summary>
/// The game's message box; AppLauncher hands it the skin it draws with.
/// </summary>
public class MsgBox : MonoBehaviour {
    static MsgBox mInstance = null;
    public static MsgBox Instance {
        get {
            if (mInstance == null) {
                mInstance = FindObjectOfType(typeof(MsgBox)) as MsgBox;
                if (mInstance == null) {
                    GameObject go = new GameObject("MsgBox");
                    mInstance = go.AddComponent(typeof(MsgBox)) as MsgBox;
                }
            }
            return mInstance;
        }
    }

    public GUISkin mySkin;

    void OnDestroy() {
        mInstance = null;
    }
}
