/*
 * Instance makes a GameObject kept across scenes whose Awake builds the message label and OK
 * button and hides the box; Show fills and opens it, and the click hides it and runs the stored
 * callback once.
 */
using UnityEngine;

/// <summary>
/// The tip box: a message and an OK button (TipBoxOk). OK hides it and calls back.
/// </summary>
public class TipBoxCtrl : MonoBehaviour
{
    private static TipBoxCtrl mInstance;

    public static TipBoxCtrl Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject go = new GameObject("TipBox");
                DontDestroyOnLoad(go);
                mInstance = go.AddComponent<TipBoxCtrl>();
            }
            return mInstance;
        }
    }

    private UILabel message;
    private CommonUtil.UIEventHandler callback;
    private object sender;
    private ChangeUIEventArgs args;

    void Awake()
    {
        message = UIFactory.AddLabel(gameObject, "TipBoxMessage", "");
        UIEventListener.Get(UIFactory.AddButton(gameObject, "TipBoxOk", I18NManager.Instance.GetProp("common.ok"))).onClick = OnOk;
        gameObject.SetActive(false);
    }

    public void Show(string msg, CommonUtil.UIEventHandler callback = null, object sender = null, ChangeUIEventArgs args = null)
    {
        Debug.Log("TipBox: " + msg);
        message.text = msg;
        // A second Show before OK replaces the earlier callback, sender and args.
        this.callback = callback;
        this.sender = sender;
        this.args = args;
        gameObject.SetActive(true);
    }

    private void OnOk(GameObject btn)
    {
        gameObject.SetActive(false);
        CommonUtil.UIEventHandler handler = callback;
        // Cleared before the call so a handler that calls Show again keeps its new callback, and a
        // repeated click runs nothing.
        callback = null;
        if (handler != null)
        {
            handler(sender, args);
        }
    }

    void OnDestroy()
    {
        mInstance = null;
    }
}
