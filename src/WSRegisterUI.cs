/*
 * Drives the registration panel. The email, password and retyped password are checked in turn,
 * then WSAccMgr.Register is called with OnRegister as its callback and null as the third argument.
 * On success, the callback copies the email onto the manager's user, saves the Android id for a
 * self account and shows a tip. Confirming the tip refreshes the account-info panel if one exists
 * and hides this panel.
 */
using System;
using System.Net.Sockets;
using UnityEngine;

public class WSRegisterUI : MonoBehaviour {
 
	//界面UI对象
	public UILabel email;
	public UILabel password;
	public UILabel retypePassword;
	public GameObject btnCancel;
    public GameObject btnRegister;

    public UILabel lblEmail;
    public UILabel lblPassWord; 
    public UILabel lblRelPassWord; 
    public UILabel lblDes2;
    public UILabel lblBtnRegister ;
    public UILabel lblBtnCancel ;
 

	// Use this for initialization
	void Start () {
        UIEventListener.Get(btnCancel).onClick = OnPressCancel;
        UIEventListener.Get(btnRegister).onClick = OnPressRegister;

        InitLabel();
	}

    private void InitLabel()
    {
        lblEmail.text = I18NManager.Instance.GetProp("Login.email");
        lblPassWord.text = I18NManager.Instance.GetProp("Login.passWord");
        lblRelPassWord.text = I18NManager.Instance.GetProp("Login.relPassWord");
        lblDes2.text = I18NManager.Instance.GetProp("Login.des2");

        lblBtnRegister.text = I18NManager.Instance.GetProp("Login.btn.zhuce");
        lblBtnCancel.text = I18NManager.Instance.GetProp("Login.btn.quxiao");
    }

    /// <summary>
    /// Clears all three input fields, including the email.
    /// </summary>
    public void Init()
    {
        email.text = "";
        password.text = ""; 
        retypePassword.text = "";
    }
    //注册
    private void OnPressRegister(GameObject obj)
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
        // This check runs after the password's own check, so a password that is both invalid and
        // mismatched reports "invalid".
        if (password.text.Trim() != retypePassword.text.Trim())
        {
            TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("dranenex.acc.password.retype.invalid"));
            return;
        }

        WSAccMgr accMgr = FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
        accMgr.OnRegister = OnRegister;
        // The third argument is always null from this panel.
        accMgr.Register(email.text.Trim(), password.text.Trim(), null); 
    }

    //Register回调
    private void OnRegister(int resultType, string code, string message)
    {
        if (resultType == -1 || resultType == -2)
        {
            TipBoxCtrl.Instance.Show(message); 
            return;
        }

        if (resultType == 1)
        {
            WSAccMgr accMgr = FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr; 
            // The email is read from the input field, which still holds the registered address
            // when the callback runs, because nothing clears it in between.
            accMgr.dranenexUser._dranenex_wsmail = email.text.Trim();

            // Only a self account gets its Android id saved here. The save does not first check
            // for an existing id, as the login panels do.
            if (accMgr.SelfAccount())
            {
                DranenexUser.SaveAndroidDranenexId(accMgr.dranenexUser, accMgr.macAddr);
            }


            TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("dranenex.acc.register.ok"), OnTipCallback);
        }
    }

    //回调
    void OnTipCallback(object sender, ChangeUIEventArgs args)
    {
        WSAccInfoUI accInfoUI = FindObjectOfType(typeof(WSAccInfoUI)) as WSAccInfoUI;
        // The null check lets the tip be confirmed even when there is no account-info panel in the
        // scene.
        if (accInfoUI != null)
        {
            accInfoUI.Init();
        }
        gameObject.SetActive(false); 
    }

	//完成 取消动作
	private void OnPressCancel(GameObject obj){
        gameObject.SetActive(false);
	}

    public void OpenSelf()
    {
        gameObject.SetActive(true);
    }
}
