/*
 * Drives an email and password login panel: it checks the input locally, asks WSAccMgr to verify
 * the ticket and, on success, stores the account and loads scene 1. The result comes back through
 * the OnCheckTicket callback, which OnPressLogin installs on WSAccMgr before calling CheckTicket.
 * Start must run before the buttons respond, because it wires them and finds the parent's
 * WSForHuaWeiPannel. The back button hands login back to the AndroidHuaWeiPlugin component.
 */
using UnityEngine;
using UJNet;
using UJNet.Data;

public class WSForHuaWei:MonoBehaviour
{
	public UILabel email;
	public UILabel password;

	public GameObject btnBack;
	public GameObject btnLogin;
	public GameObject btnForgetPwd;
	public UIToggle rememberPwd;
	public GameObject rememberPwdMask;

	public GameObject fbBtn;
	
	private WSForHuaWeiPannel panelManager;
    private GateManager4Samsung wsGateManager;

    /// <summary>
    /// Static, so it survives the scene load; set to true after a successful login here.
    /// </summary>
    public static bool isOpenHuaWei = false;
	
	private void Awake()
	{
		fbBtn.transform.localScale = Vector3.zero;
	}
	// Use this for initialization
	void Start ()
	{
		UIEventListener.Get(btnBack).onClick=OnReturnLogin;
		UIEventListener.Get(btnLogin).onClick = OnPressLogin;
		UIEventListener.Get(btnForgetPwd).onClick = OnPressForgetPwd;
		panelManager=transform.parent.GetComponent<WSForHuaWeiPannel>();
	}
	/// <summary>
	/// Clears the password and ticks remember-password each time it is called.
	/// </summary>
	public void Init()
	{
		password.text="";
		rememberPwd.value = true;
	}
	private void OnPressBack(GameObject obj)
	{
		panelManager.Dismiss();
	}

	private void OnReturnLogin(GameObject obj)
	{
		// Moves the parent panel to (0, 800, 20) before handing control to the plugin's
		// SDK_doLogin method through SendMessage.
		transform.parent.position = new Vector3(0, 800, 20);
        AndroidHuaWeiPlugin top = FindObjectOfType (typeof(AndroidHuaWeiPlugin)) as AndroidHuaWeiPlugin;
        top.SendMessage ("SDK_doLogin");
	}

	//登陆
	private void OnPressLogin (GameObject obj){
		//检验信息
		if(string.IsNullOrEmpty(email.text.Trim()) || !DranenexUser.VerifyEmail(email.text.Trim()))
		{
			TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("dranenex.acc.email.invalid"));
			return;
		}
		if(string.IsNullOrEmpty(password.text.Trim()) || !DranenexUser.VerifyPasswold(password.text.Trim()))
		{
			TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("dranenex.acc.password.invalid"));
			return;
		}
		WSAccMgr accMgr = FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;

		// The callback is set before CheckTicket so the result lands here; if other screens also
		// set it, the last assignment wins.
		accMgr.OnCheckTicket = OnCheckTicket;

		accMgr.CheckTicket((int)SELF.login_type_en.account,email.text.Trim(),
		                   password.text.Trim(),
		                   true , IsAutoSavePassword());
	}

	private void OnCheckTicket(int resultType,string code,string message)
	{
		//login manager 返回   成功或者失败
		//code 内容
		//message 信息
		// 失败	弹出tip框提示message
		if(resultType == (int)SELF.login_result_type_en.failed || resultType == (int)SELF.login_result_type_en.timeout)
		{
			// Failure or timeout clears only the password and keeps the email for a retry.
			password.text = "";
			TipBoxCtrl.Instance.Show(message);
			return;
		}
		Debug.Log("check ticket ok, resultType: " + resultType);
		if(resultType == (int)SELF.login_result_type_en.success)
		{
			WSAccMgr accMgr = FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
            if (accMgr.SelfAccount())
            {
                accMgr.dranenexUser._dranenex_SelfAccount = 1;
            }
            else
            {
                accMgr.dranenexUser._dranenex_SelfAccount = 0;
            }
            Debug.Log("get save pwd");

            // The account goes to PlayerPrefs every time. The Android file is written only when
            // none exists, or rewritten when it is in the older layout and holds this same id, so
            // another account's file is left alone.
            DranenexUser.SaveDranenexUserToPlayerPrefs(accMgr.dranenexUser);
            if (!DranenexUser.ExistsAndroidDranenexId())
            {
                DranenexUser.SaveAndroidDranenexId(accMgr.dranenexUser, accMgr.macAddr);
            }
            else if (DranenexUser.isOldEditionAndroidDranenexId())
            {
                DranenexUser dranenexUser = DranenexUser.LoadAndroidDranenexId("");
                if (dranenexUser != null && accMgr.dranenexUser._dranenex_id == dranenexUser._dranenex_id) {
                    DranenexUser.SaveAndroidDranenexId(accMgr.dranenexUser, "");
                }
            }

            transform.parent.position = new Vector3(0, 800, 20);

            isOpenHuaWei = true;//Loading加载游戏界面不调用

			StartCoroutine(ChannelUtil.LoadScene(1));
		}
	}

	/// <summary>
	/// Returns the remember-password toggle state, which OnPressLogin passes to CheckTicket as its
	/// last argument.
	/// </summary>
	public bool IsAutoSavePassword (){
		return rememberPwd.value;
	}

	private void OnPressForgetPwd(GameObject obj)
	{
        WSAccMgr accMgr = FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
        accMgr.ResetPasswold();
	}
	private void OnPressFB(GameObject obj)
	{
	}
}
