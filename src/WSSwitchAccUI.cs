/*
 * Drives the switch-account panel, which works like the login panel but passes 2 as the first
 * argument to CheckTicket. On success, it prepares SendBindEmail, deletes the local login data at
 * the manager's path, saves the new user to PlayerPrefs, stores or updates the Android id, and
 * sends an email to the typed address. It then hides itself and loads scene 1. Unlike the login
 * panel, it also clears the email on Init and binds a handler to the Facebook button.
 */
using System;
using System.Net.Sockets;
using UnityEngine;

public class WSSwitchAccUI : MonoBehaviour {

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
        // The button is hidden by a zero scale, and the click handler bound in Start does nothing.
        fbBtn.transform.localScale = Vector3.zero;
    }

	// Use this for initialization
	void Start () {
        UIEventListener.Get(btnBack).onClick = OnPressBack;
        UIEventListener.Get(btnLogin).onClick = OnPressLogin;
        UIEventListener.Get(btnForgetPwd).onClick = OnPressForgetPwd;
        UIEventListener.Get(fbBtn).onClick = OnPressFB;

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
    /// Unlike the login panel, this clears the email as well.
    /// </summary>
    public void Init()
    {
        email.text = ""; 
        password.text = "";
        rememberPwd.value = true;
    }
	//返回
	private void OnPressBack(GameObject obj){
		gameObject.SetActive(false);
	}

	//登录
	private void OnPressLogin(GameObject obj)
    {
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
        accMgr.OnCheckTicket = OnCheckTicket;
        // The first argument is 2 here and 1 in the login panel. Both panels write the same
        // OnCheckTicket field, so the panel that pressed last gets the result.
        accMgr.CheckTicket(2, email.text.Trim(), password.text.Trim(), true, IsAutoSavePassword());

       
	}

    private void OnCheckTicket(int resultType, string code, string message)
    {
        // -1 and -2 are the failure codes: the password is cleared and the server message shown.
        // Any result other than 1 is only logged.
        if (resultType == -1 || resultType == -2)
        {
            password.text = "";
            TipBoxCtrl.Instance.Show(message);
            return;
        }
        Debug.Log("get it aa " + resultType);

        if (resultType == 1)
        {
           
            // SendBindEmail is prepared before the local data changes, and SendEmailAd is called
            // only after every save below has run.
            SendBindEmail.Instance().init();
            WSAccMgr accMgr = FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
            // The flag is stored as 1 or 0 on the user before it is saved, so the saved record
            // includes it.
            if (accMgr.SelfAccount())
            {
                accMgr.dranenexUser._dranenex_SelfAccount = 1;
            }
            else
            {
                accMgr.dranenexUser._dranenex_SelfAccount = 0;
            }

            //DeleteWSLocalData
            DranenexUser.DeleteDranenexUserXX(accMgr.GetLoginDataPath());
 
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

            // The address is taken from the input field again, trimmed, and passed with 1.
            SendBindEmail.Instance().SendEmailAd(email.text.Trim(), 1);
            //goto next scene
			gameObject.SetActive(false);
			StartCoroutine(ChannelUtil.LoadScene(1));
        }
    }

    //忘记密码
    private void OnPressForgetPwd(GameObject obj)
    {
        WSAccMgr accMgr = FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
        accMgr.ResetPasswold();
    }

    public bool IsAutoSavePassword()
    {
        return  rememberPwd.value;
    }

    public void OpenSelf()
    {
        gameObject.SetActive(true);
    }

    //Facebook绑定
    private void OnPressFB(GameObject obj)
    {

    } 
}
