/*
 * Shows the same account screens as the general panel, but the login view is a WSForHuaWei
 * component that is shown by activating its GameObject. These methods never activate the panel's
 * own GameObject. The manager is found in Start, which also calls OnInitOK and then Login without
 * assigning OnLogin here, so the result goes to whatever callback the manager already holds. Child
 * UIs are initialised before they are opened, the reverse of the other panel's order. Any method
 * reading accMgr must run after Start.
 */
using UnityEngine;

public class WSForHuaWeiPannel : MonoBehaviour
{
    public WSForHuaWei loginUI;
    public WSRegisterUI registerUI;
    public WSModifyPwdUI modifyPwdUI;
    public WSSwitchAccUI switchAccUI;
    public WSTempAccTipUI tempAccTipUI;

    WSAccMgr accMgr;

    void Awake()
    {
        // Kept across scene loads, so the scene 1 load in Logout leaves this panel in place.
        GameObject.DontDestroyOnLoad(gameObject);
    }
    void Start()
    {        
        accMgr = GameObject.FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
        // OnInitOK is called before the first Login request.
        accMgr.OnInitOK();
		accMgr.Login(2, true);
    }
    /// <summary>显示登录界面，不做检查 </summary>
    public void OpenLogin(bool showBackBtn)
    {
        Debug.Log("/// OpenLogin " + showBackBtn);
        loginUI.Init();
        if (!string.IsNullOrEmpty(accMgr.dranenexUser._dranenex_wsmail))
        {
            loginUI.email.text = accMgr.dranenexUser._dranenex_wsmail;
        }
        loginUI.btnBack.transform.localScale = showBackBtn ? Vector3.one : Vector3.zero;
        loginUI.gameObject.SetActive(true);
    }
    void OnLogin(int resultType, string code, string message)
    {
        // Any result type other than -1 or -2 counts as success here.
        if (resultType == -1 || resultType == -2)//-1失败 -2取消
        {
            TipBoxCtrl.Instance.Show(message);
            return;
        }
        loginUI.Init();
        if (!string.IsNullOrEmpty(accMgr.dranenexUser._dranenex_wsmail))
        {
            loginUI.email.text = accMgr.dranenexUser._dranenex_wsmail;
        }
        // OpenLoginWithCheck sets the back button's scale once this has run.
        loginUI.gameObject.SetActive(true);
    }
    /// <summary>检查登录，成功后在OnLogin中显示登录界面并填充数据 </summary>
    public void OpenLoginWithCheck(bool showBackBtn)
    {
        Debug.Log("/// OpenLoginWithCheck " + showBackBtn);
        accMgr.OnLogin = OnLogin;
		accMgr.Login(2, true);
        // Runs as soon as Login returns, regardless of whether OnLogin has fired.
        loginUI.btnBack.transform.localScale = showBackBtn ? Vector3.one : Vector3.zero;
    }

    /// <summary>显示注册界面 </summary>
    public void OpenRegister()
    {
        registerUI.Init();
        registerUI.OpenSelf();
    }
    /// <summary>显示修改密码界面 </summary>
    public void OpenModifyPwd()
    {
        modifyPwdUI.Init();
        modifyPwdUI.email.text = accMgr.dranenexUser._dranenex_wsmail;
        modifyPwdUI.OpenSelf();
    }
    /// <summary>显示切换账号界面 </summary>
    public void OpenSwitchAccount()
    {
        Debug.Log("/// OpenSwitchAccount ");
        // Overwrites the manager's callback, including one set earlier by OpenLoginWithCheck.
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
        switchAccUI.Init();
        switchAccUI.OpenSelf();
    }
    /// <summary>显示临时账号提示界面 </summary>
    public void OpenTempAccTip()
    {
        // Unlike the other Open methods, no Init call comes before opening.
        tempAccTipUI.OpenSelf();
    }

    public void Logout()
    {
        WSAccMgr accMgr = GameObject.FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
        accMgr.Logout();
        StartCoroutine(ChannelUtil.LoadScene(1));
    }

    public void Dismiss()
    {
        // Deactivates the panel object itself, while the login view was shown through its own
        // GameObject.
        gameObject.SetActive(false);
    }
}
