/*
 * Drives the login panel. Awake hides the Facebook button by scaling it to zero, and Start
 * connects the three buttons and fills the labels with localized text. Pressing login checks the
 * trimmed email and password, points the WSAccMgr in the scene at OnCheckTicket, and asks it to
 * check a ticket. On success, the callback saves the user to PlayerPrefs, stores or updates the
 * Android id, hides the panel and loads scene 1. On failure, it clears the password and shows the
 * server message.
 */
using System;
using System.Net.Sockets;
using UnityEngine;

public class WSLoginUI : MonoBehaviour {

    public UILabel email;
    public UILabel password;
    public GameObject btnBack;
    public GameObject btnLogin;
    public GameObject btnForgetPwd;
    public UIToggle rememberPwd;
    public GameObject fbBtn;

    public UILabel lblEmail;
    public UILabel lblPassWord; 
    public UILabel lblRemenberPassWord; 
    public UILabel lblBtnLogin; 
    public UILabel lblBtnBack; 
    public UILabel lblBtnForgetPsd;


    void Awake()
    {
        // A zero scale makes the button invisible while its object stays active. This panel never
        // binds a click handler to it.
        fbBtn.transform.localScale = Vector3.zero;
    }

	// Use this for initialization
	void Start () {
        UIEventListener.Get(btnBack).onClick = OnPressBack;
        UIEventListener.Get(btnLogin).onClick = OnPressLogin;
        UIEventListener.Get(btnForgetPwd).onClick = OnPressForgetPwd;
        InitLabel();
	}

    private void InitLabel()
    {
        lblEmail.text = I18NManager.Instance.GetProp("Login.email");
        lblPassWord.text = I18NManager.Instance.GetProp("Login.passWord");
        lblRemenberPassWord.text = I18NManager.Instance.GetProp("Login.btn.remenberPsd");
        lblBtnForgetPsd.text = I18NManager.Instance.GetProp("Login.forgetPassWord");
        lblBtnLogin.text = I18NManager.Instance.GetProp("Login.btn.denglu");
        lblBtnBack.text = I18NManager.Instance.GetProp("Login.btn.fanhui");
    }

    /// <summary>
    /// Only the password is cleared, so the last email stays filled in, and remember-password is
    /// set back to checked.
    /// </summary>
    public void Init()
    { 
        password.text = "";
        rememberPwd.value = true;
    }
	//返回
	private void OnPressBack(GameObject obj){
		gameObject.SetActive(false);
	}

    public void OpenSelf()
    {
        gameObject.SetActive(true);
    }

	//登录
	private void OnPressLogin(GameObject obj)
    {
        // The text is trimmed before both checks, so whitespace alone counts as empty. The email
        // is checked first, so each press shows at most one tip.
        if (string.IsNullOrEmpty(email.text.Trim()) || !DranenexUser.VerifyEmail(email.text.Trim()))
        {
            TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("dranenex.acc.email.invalid"));
            return;
        }
        if (string.IsNullOrEmpty(password.text.Trim()) || !DranenexUser.VerifyPasswold(password.text.Trim()))
        {
            TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("dranenex.acc.password.invalid"));
            return;
        }

        //make ticket
        WSAccMgr accMgr = FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
        // This is a plain assignment, so it replaces any handler set earlier. WSSwitchAccUI writes
        // the same field, and whichever panel pressed login last gets the result.
        accMgr.OnCheckTicket = OnCheckTicket;
        // The first argument is 1 here, while the switch-account panel passes 2. The last argument
        // comes from the remember-password toggle.
        accMgr.CheckTicket(1, email.text.Trim(), password.text.Trim(), true, IsAutoSavePassword());
	}

    private void OnCheckTicket(int resultType, string code, string message)
    {
        // -1 and -2 are the failure codes. Any result other than these and 1 is only logged.
        if (resultType == -1 || resultType == -2)
        {
            password.text = "";
            TipBoxCtrl.Instance.Show(message); 
            return;
        }
        Debug.Log("check ticket ok, resultType: " + resultType);

        if (resultType == 1)
        {
            WSAccMgr accMgr = FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
            // The flag is set to 1 or 0 before the save below, so the record saved to PlayerPrefs
            // includes it.
            if (accMgr.SelfAccount())
            {
                accMgr.dranenexUser._dranenex_SelfAccount = 1;
            }
            else
            {
                accMgr.dranenexUser._dranenex_SelfAccount = 0;
            }

            Debug.Log("get save pwd");
            //save dranenex user info to playerprefs
            DranenexUser.SaveDranenexUserToPlayerPrefs(accMgr.dranenexUser);

            //save android dranenexid  or update
            if (!DranenexUser.ExistsAndroidDranenexId())
            {
                DranenexUser.SaveAndroidDranenexId(accMgr.dranenexUser, accMgr.macAddr);
            }
            else
            {
                if (DranenexUser.isOldEditionAndroidDranenexId())
                {
                    DranenexUser wu = DranenexUser.LoadAndroidDranenexId("");
                    if (wu != null && accMgr.dranenexUser._dranenex_id == wu._dranenex_id)
                    {
                        DranenexUser.SaveAndroidDranenexId(accMgr.dranenexUser, "");
                    }
                }
            }
            //goto next scene
            //登录成功直接跳转
            gameObject.SetActive(false);
            StartCoroutine(ChannelUtil.LoadScene(1));
        }
    }

    public bool IsAutoSavePassword()
    {
        return rememberPwd.value;
    }

    //忘记密码
    private void OnPressForgetPwd(GameObject obj)
    {
        // Resetting the password is left to the account manager, and the typed email is not passed
        // to it.
        WSAccMgr accMgr = FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
        accMgr.ResetPasswold();
    }

    //Facebook绑定
    private void OnPressFB(GameObject obj)
    {

    }
}
