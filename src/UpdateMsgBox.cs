/*
 * Draws two IMGUI dialogs from one scene-wide instance. A message window pauses the game by
 * setting Time.timeScale to 0 and restores it when its button is pressed. An update prompt, styled
 * by UpdateManager's skin, runs caller callbacks from its buttons. Show sets the text and opens
 * the message window; the ShowUpdate overloads set the prompt's text, button layout and callbacks,
 * and Hide closes it.
 */
using UnityEngine;
using System.Collections;

public class UpdateMsgBox : MonoBehaviour
{
    private static UpdateMsgBox mInstance;

    /// <summary>
    /// OnDestroy clears the cached reference, so the next access finds or creates another instance.
    /// </summary>
    public static UpdateMsgBox Instance
    {
        get
        {
            if (null == mInstance)
            {
                mInstance = FindObjectOfType(typeof(UpdateMsgBox)) as UpdateMsgBox;
                if (null == mInstance)
                {
                    GameObject go = new GameObject("UpdateMsgBox");
                    mInstance = go.AddComponent(typeof(UpdateMsgBox)) as UpdateMsgBox;
                }
            }
            return mInstance;
        }
    }
    /// <summary>
    /// Started as a coroutine by the prompt's main button and cleared after one press.
    /// </summary>
    public delegate IEnumerator OnClickGoonDelegate();
    public delegate void OnOkPressedDelegate();
    public OnClickGoonDelegate OnClickGoon;
    /// <summary>
    /// Static, so the message window's open state is shared by every instance and outlives this
    /// one.
    /// </summary>
    private static bool WindowSwitch = false;
    public OnOkPressedDelegate OnOkPressed;
    public OnOkPressedDelegate OnClickDown;
    public OnOkPressedDelegate OnClickQuitDown;
    private Rect windowRect = new Rect(200, 80, 340, 200);
    private string m_title = "测试视窗";//标题字串
    private string m_message = "点击按钮，关闭窗口";//显示文字
    private string m_button = "关闭视窗";
    private GUIStyle m_textStyle = new GUIStyle();
    private Rect updateRect;
    private Rect btn1Rect;
    private Rect btn2Rect;
    private Rect labelRect;
    private Rect btnUpdateRect;
    private Rect _tempRect;
    void Awake()
    {
        m_textStyle.fontSize = 24;
        m_textStyle.wordWrap = true;

        // Centered, half the screen wide and a third high; e.g. 1920x1080 gives x 480, y 360, size
        // 960x360.
        windowRect.Set(Screen.width / 4, Screen.height / 3, Screen.width / 2, Screen.height / 3);


        // Button and label rects are relative to this window; e.g. at 1920x1080 it is 640x360,
        // buttons are 256x64 at y 291, btn1 at x 5, the centered one at x 192, btn2 at x 378.
        this.updateRect = new Rect(Screen.width / 3f, Screen.height / 3f, Screen.width / 3f, Screen.height / 3f);
        this.btnUpdateRect = new Rect(this.updateRect.width / 2 - this.updateRect.width / 2.5f / 2, this.updateRect.height - 69, this.updateRect.width / 2.5f, 64);
        this.btn1Rect = new Rect(5, this.updateRect.height - 69, this.updateRect.width / 2.5f, 64);
        this.btn2Rect = new Rect((this.updateRect.width - (this.updateRect.width / 2.5f + 6)), this.updateRect.height - 69, this.updateRect.width / 2.5f, 64);
        this.labelRect = new Rect(5, this.updateRect.height / 2, this.updateRect.width - 8, this.updateRect.height / 2);
    }

    private bool _versionUpdate = false;

    private bool _isNotUpdate = false;


    private GUISkin _mySkin;
    private string _labelContent = "当前有新版本，请更新游戏版本!";
    private string _okBtn = "下载新版本";
    private string _quitBtn = "暂时不下载";
    void Start()
    {
        // Read once here, so UpdateManager's theSkin must be set by Start; the prompt uses its
        // customStyles 0 to 3.
        _mySkin = PackUpdater.UpdateManager.Instance.theSkin;
    }
    void OnGUI()
    {
        if (WindowSwitch)
        {
            // Separate ids, 10 and 0, keep the two windows apart when both are open.
            this.windowRect = GUI.Window(10, this.windowRect, this.WindowContain, m_title);
        }
        if (this._versionUpdate)
        {
            GUI.skin = this._mySkin;
            this.updateRect = GUI.Window(0, this.updateRect, this.DoMyWindow, "提示", this._mySkin.customStyles[0]);
        }
    }
    void DoMyWindow(int id)
    {
        GUI.Label(this.labelRect, this._labelContent, this._mySkin.customStyles[2]);
        // _tempRect is chosen by the ShowUpdate overload; a pending OnClickGoon runs once and the
        // prompt stays open, so the next press falls to OnClickDown if one is set.
        if (GUI.Button(this._tempRect, this._okBtn, PackUpdater.UpdateManager.Instance.theSkin.customStyles[1]))
        {
            if (this.OnClickGoon != null)
            {
                StartCoroutine(this.OnClickGoon());
                this.OnClickGoon = null;
                return;
            }
            else if (this.OnClickDown != null)
            {
                this.OnClickDown();

            }
        }
        // GUI.skin is reset to null only after a quit callback runs.
        if (this._isNotUpdate)
        {
            if (GUI.Button(this.btn2Rect, this._quitBtn, this._mySkin.customStyles[3]))
            {
                if (this.OnClickQuitDown != null)
                {
                    this.OnClickQuitDown();

                    GUI.skin = null;
                }
            }
        }
    }
    void WindowContain(int windowID)
    {
        GUI.TextArea(new Rect(10, 30, this.windowRect.width - 20, this.windowRect.height - 40-74), m_message);

        // The button sits 74 px above the window bottom, and the text area fills the space above
        // it.
        if (GUI.Button(new Rect(this.windowRect.width / 3, this.windowRect.height-74, this.windowRect.width / 3, 64), m_button))
        {
            WindowSwitch = false;
            // Restores the time scale saved when the first message was shown.
            Time.timeScale = m_OldTimeScale;

            if (OnOkPressed != null)
            {
                OnOkPressed();
            }
        }
    }
    /// <summary>
    /// isNotUpdate picks two buttons or one centered button; OnClickGoon is cleared so the main
    /// button calls down.
    /// </summary>
    public void ShowUpdate(bool isNotUpdate,OnOkPressedDelegate down, OnOkPressedDelegate quitDown, string content, string btnOk, string btnQuit)
    {
        _labelContent = content;
        _okBtn = btnOk;
        _quitBtn = btnQuit;
        _isNotUpdate = isNotUpdate;
        Debug.LogError(_isNotUpdate);
        _tempRect = this._isNotUpdate ? this.btn1Rect : this.btnUpdateRect;
        this._versionUpdate = true;

        OnClickDown = down;
        OnClickQuitDown = quitDown;
        OnClickGoon = null;
    }
    /// <summary>
    /// Always two buttons; OnClickDown is left as it was and runs on presses after the coroutine
    /// starts.
    /// </summary>
    public void ShowUpdate(OnClickGoonDelegate goonDelegate, OnOkPressedDelegate quitDown, string content, string btnOk, string btnQuit)
    {
        _tempRect = this.btn1Rect;
        _labelContent = content;
        _okBtn = btnOk;
        _quitBtn = btnQuit;
        this._isNotUpdate = true;
        this._versionUpdate = true;

        this.OnClickGoon = goonDelegate;
        this.OnClickQuitDown = quitDown;
    }

    /// <summary>
    /// Single centered button; OnClickQuitDown is left set but its button is hidden while
    /// _isNotUpdate is false.
    /// </summary>
    public void ShowUpdate(OnOkPressedDelegate onPress, string content, string btnOk)
    {
        _labelContent = content;
        _okBtn = btnOk;
        _tempRect = this.btnUpdateRect;
        this._isNotUpdate = false;
        this._versionUpdate = true;
        this.OnClickDown = onPress;
        this.OnClickGoon = null;
    }

    /// <summary>
    /// OnOkPressed stays set after the window closes; Show without a callback keeps it, so a later
    /// OK press runs it again.
    /// </summary>
    public void Show(string msg, OnOkPressedDelegate fun)
    {
        OnOkPressed = fun;
        Show(msg);
    }
    public void Show(string msg)
    {
        Show(msg, "提示", "确定");
    }
    float m_OldTimeScale = 1.0f;
    public void Show(string msg, string title, string btn)
    {
        // A message shown while another is open keeps the time scale saved by the first.
        if (!WindowSwitch)
        {
            m_OldTimeScale = Time.timeScale;
        }
        // Pauses time-scaled updates while the window is open.
        Time.timeScale = 0;

        m_title = title;
        m_message = msg;
        m_button = btn;

        WindowSwitch = true;
    }
    /// <summary>
    /// Closes only the prompt; the message window and OnClickGoon are left as they are.
    /// </summary>
    public void Hide()
    {
        this._versionUpdate = false;
        this._isNotUpdate = false;
        this.OnClickDown = null;
        this.OnClickQuitDown = null;
    }
    void OnDestroy()
    {
        mInstance = null;
    }
}
