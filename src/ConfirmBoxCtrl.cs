/*
 * Keeps one confirm box, built on first use of Instance and kept across scene loads. Awake builds
 * its two labels and two buttons and hides it. OpenSelf stores the sender, the callback and both
 * argument objects, fills the texts and shows the box. A button click then hands its number to the
 * stored callback, and the callback's two out values decide whether the callback is kept and
 * whether the box hides.
 */
using UnityEngine;

/// <summary>
/// The confirm box: a title, a message and two buttons (ConfirmBoxBtn1, ConfirmBoxBtn2). Button n
/// calls back with callBackCMD n; the box closes when the callback says so.
/// </summary>
public class ConfirmBoxCtrl : MonoBehaviour
{
    /// <summary>
    /// Set only by the Instance getter and cleared in OnDestroy, so after the box is destroyed the
    /// next Instance call builds a new one.
    /// </summary>
    private static ConfirmBoxCtrl mInstance;

    public static ConfirmBoxCtrl Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject go = new GameObject("ConfirmBox");
                // Called before AddComponent, so the object is already kept across loads when
                // Awake runs inside AddComponent and hides it; Instance therefore returns a hidden
                // box.
                DontDestroyOnLoad(go);
                mInstance = go.AddComponent<ConfirmBoxCtrl>();
            }
            return mInstance;
        }
    }

    private UILabel title;
    private UILabel message;
    private UILabel button1;
    private UILabel button2;
    private object sender;
    private CommonUtil.ChangeUIEventCallBack callBack;
    private ChangeUIEventArgs attr;
    private ChangeUIEventArgs data;

    void Awake()
    {
        title = UIFactory.AddLabel(gameObject, "ConfirmBoxTitle", "");
        message = UIFactory.AddLabel(gameObject, "ConfirmBoxMessage", "");
        GameObject btn1 = UIFactory.AddButton(gameObject, "ConfirmBoxBtn1", "");
        GameObject btn2 = UIFactory.AddButton(gameObject, "ConfirmBoxBtn2", "");
        button1 = btn1.GetComponent<UILabel>();
        button2 = btn2.GetComponent<UILabel>();
        UIEventListener.Get(btn1).onClick = go => OnButton(1);
        UIEventListener.Get(btn2).onClick = go => OnButton(2);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The box's texts come from data (see CreateSelfArgs); sender and attr are handed back.
    /// </summary>
    public void OpenSelf(object sender, CommonUtil.ChangeUIEventCallBack callBack, ChangeUIEventArgs attr, ChangeUIEventArgs data)
    {
        // data is dereferenced first, so it must not be null; sender, callBack and attr may be.
        Debug.Log("ConfirmBox: " + data.Message);
        this.sender = sender;
        this.callBack = callBack;
        this.attr = attr;
        this.data = data;
        title.text = data.Title;
        message.text = data.Message;
        button1.text = data.Button1;
        button2.text = data.Button2;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Button 1 cancels, button 2 confirms.
    /// </summary>
    public void OpenSelf(CommonUtil.ChangeUIEventCallBack callBack, string msg, ChangeUIEventArgs args)
    {
        // The title is null and there is no sender; args travels as attr, so the callback gets it
        // back in its last parameter while the generated texts arrive as its args.
        OpenSelf(null, callBack, args, CreateSelfArgs(null, msg, I18NManager.Instance.GetProp("common.cancel"), I18NManager.Instance.GetProp("common.ok")));
    }

    public static ChangeUIEventArgs CreateSelfArgs(string title, string msg, string btn1, string btn2)
    {
        // The id is always 0; only the four texts matter to OpenSelf.
        ChangeUIEventArgs args = new ChangeUIEventArgs(0);
        args.Title = title;
        args.Message = msg;
        args.Button1 = btn1;
        args.Button2 = btn2;
        return args;
    }

    private void OnButton(int cmd)
    {
        // With no callback, either button just hides the box, for example after a callback asked
        // to be dropped.
        if (callBack == null)
        {
            gameObject.SetActive(false);
            return;
        }
        bool destoryCallBack, closePanel;
        // Example: a callback that sets destoryCallBack true and closePanel false leaves the box
        // open, and the next click on it only hides it.
        callBack(cmd, sender, data, out destoryCallBack, out closePanel, attr);
        if (destoryCallBack)
        {
            callBack = null;
        }
        if (closePanel)
        {
            gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        // Clears the static reference so Instance does not hand out a destroyed box.
        mInstance = null;
    }
}
