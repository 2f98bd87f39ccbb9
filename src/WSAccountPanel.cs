/*
 * Shows account screens from a panel that is kept alive across scene loads. Each Open method
 * activates the panel and opens one child UI. The checked-login and switch-account paths first
 * assign a callback to the shared WSAccMgr's OnLogin and then call its Login. That callback shows
 * the message in a tip box when the result type is -1 or -2, and otherwise opens the UI. The
 * manager is cached in Awake, so any method that reads accMgr must run after Awake.
 */
using UnityEngine;

public class WSAccountPanel : MonoBehaviour
{
    public WSLoginUI loginUI;
    public WSRegisterUI registerUI;
    public WSModifyPwdUI modifyPwdUI;
    public WSSwitchAccUI switchAccUI;
    public WSTempAccTipUI tempAccTipUI;

    WSAccMgr accMgr;

    void Awake()
    {
        // Takes the first WSAccMgr found among loaded objects; if there is none, the cast yields
        // null and later reads of accMgr throw.
        accMgr = GameObject.FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
        GameObject.DontDestroyOnLoad(gameObject);
    }
    /// <summary>显示登录界面，不做检查 </summary>
    public void OpenLogin(bool showBackBtn = false)
    {
        Debug.Log("/// OpenLogin " + showBackBtn);
        gameObject.SetActive(true);
        loginUI.OpenSelf();
        loginUI.Init();
        // The email field is pre-filled only when a stored address is non-empty; otherwise it
        // stays as Init left it.
        if (!string.IsNullOrEmpty(accMgr.dranenexUser._dranenex_wsmail))
        {
            loginUI.email.text = accMgr.dranenexUser._dranenex_wsmail;
        }
        // A scale of zero hides the back button without deactivating its object, and a scale of
        // one shows it at normal size.
        loginUI.btnBack.transform.localScale = showBackBtn ? Vector3.one : Vector3.zero;
    }
    void OnLogin(int resultType, string code, string message)
    {
        // Any result type other than -1 or -2 is treated as success and goes on to open the login
        // UI.
        if (resultType == -1 || resultType == -2)//-1失败 -2取消
        {
            TipBoxCtrl.Instance.Show(message);
            return;
        }
        gameObject.SetActive(true);
        loginUI.OpenSelf();
        loginUI.Init();
        if (!string.IsNullOrEmpty(accMgr.dranenexUser._dranenex_wsmail))
        {
            loginUI.email.text = accMgr.dranenexUser._dranenex_wsmail;
        }
    }
    /// <summary>检查登录，成功后在OnLogin中显示登录界面并填充数据 </summary>
    public void OpenLoginWithCheck(bool showBackBtn)
    {
        Debug.Log("/// OpenLoginWithCheck " + showBackBtn);
        accMgr.OnLogin = OnLogin;
        accMgr.Login(2, true);
        // Runs as soon as Login returns, whether or not OnLogin has fired yet; OnLogin itself
        // never touches the back button.
        loginUI.btnBack.transform.localScale = showBackBtn ? Vector3.one : Vector3.zero;
    }

    /// <summary>显示注册界面 </summary>
    public void OpenRegister()
    {
        gameObject.SetActive(true);
        registerUI.OpenSelf();
        registerUI.Init();
    }
    /// <summary>显示修改密码界面 </summary>
    public void OpenModifyPwd()
    {
        gameObject.SetActive(true);
        modifyPwdUI.OpenSelf();
        modifyPwdUI.Init();
        modifyPwdUI.email.text = accMgr.dranenexUser._dranenex_wsmail;
    }
    /// <summary>显示切换账号界面 </summary>
    public void OpenSwitchAccount()
    {
        gameObject.SetActive(true);
        Debug.Log("/// OpenSwitchAccount ");
        // Replaces any earlier OnLogin callback, so only the most recent checked-login or
        // switch-account request receives the result.
        accMgr.OnLogin = OnSwitchAcc;
        accMgr.Login(2, true);
    }
    void OnSwitchAcc(int resultType, string code, string message)
    {
        if (resultType == -1 || resultType == -2)//-1失败 -2取消
        {
            TipBoxCtrl.Instance.Show(message);
            return;
        }
        gameObject.SetActive(true);
        switchAccUI.OpenSelf();
        switchAccUI.Init();
    }
    /// <summary>显示临时账号提示界面 </summary>
    public void OpenTempAccTip()
    {
        gameObject.SetActive(true);
        tempAccTipUI.OpenSelf();
    }

    public void Logout()
    {
        WSAccMgr accMgr = GameObject.FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
        accMgr.Logout();
        // Loading scene 1 leaves this panel in place, because Awake marked it DontDestroyOnLoad.
        StartCoroutine(ChannelUtil.LoadScene(1));
    }

    public void Dismiss()
    {
        // Only deactivates the panel; every Open method reactivates it before opening its child
        // UI.
        gameObject.SetActive(false);
    }
}
