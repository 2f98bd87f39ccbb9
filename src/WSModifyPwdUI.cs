/*
 * Drives the change-password panel. Start connects the modify and cancel buttons and fills the
 * localized labels. Modify checks the trimmed email, the old and new passwords, and that the
 * retyped password matches, then points WSAccMgr.OnModifPasswold at this panel and asks the
 * manager to change the password. A failure shows the server message. A success shows a tip, and
 * only when the user confirms it does OnTipCallback refresh the account-info panel and close this
 * one.
 */
using System;
using UnityEngine;

public class WSModifyPwdUI : MonoBehaviour {

	public UILabel email;
    public UILabel oldPassword;
	public UILabel newPassword;
    public UILabel retypePassword;
	public GameObject btnModify;
	public GameObject btnCancel;

    public UILabel lblEmail;
    public UILabel lblPassWord; 
    public UILabel lblOldPassWord; 
    public UILabel lblRelPassWord; 
    public UILabel lblBtnXiuGai; 
    public UILabel lblBtnCancel; 
	// Use this for initialization
	void Start () {
        UIEventListener.Get(btnCancel).onClick = OnPressCancel;
        UIEventListener.Get(btnModify).onClick = OnPressModify;

        InitLabel();
	}

    private void InitLabel()
    {
        lblEmail.text = I18NManager.Instance.GetProp("Login.email");
        lblPassWord.text = I18NManager.Instance.GetProp("Login.passWord");
        lblRelPassWord.text = I18NManager.Instance.GetProp("Login.relPassWord");
        lblOldPassWord.text = I18NManager.Instance.GetProp("Login.oldPassWord");
        lblBtnXiuGai.text = I18NManager.Instance.GetProp("Login.btn.xiugai");
        lblBtnCancel.text = I18NManager.Instance.GetProp("Login.btn.quxiao");
    }


    /// <summary>
    /// Clears all four input fields, so nothing typed earlier is left when the panel reopens.
    /// </summary>
    public void Init()
    { 
        email.text = "";
        oldPassword.text = ""; 
        newPassword.text = "";
        retypePassword.text = "";
    }
    //修改密码
    private void OnPressModify(GameObject obj)
    {
        if (string.IsNullOrEmpty(email.text.Trim()) || !DranenexUser.VerifyEmail(email.text.Trim()))
        {
            TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("dranenex.acc.email.invalid"));
            return;
        }
        // The old and new passwords share the same rule and the same message key, so the tip does
        // not say which of the two failed.
        if (string.IsNullOrEmpty(oldPassword.text.Trim()) || !DranenexUser.VerifyPasswold(oldPassword.text.Trim()))
        {
            TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("dranenex.acc.password.invalid"));
            return;
        }
        if (string.IsNullOrEmpty(newPassword.text.Trim()) || !DranenexUser.VerifyPasswold(newPassword.text.Trim()))
        {
            TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("dranenex.acc.password.invalid"));
            return;
        }
        // Both values are trimmed first, so "abc " and "abc" count as a match.
        if (newPassword.text.Trim() != retypePassword.text.Trim())
        {
            TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("dranenex.acc.password.retype.invalid"));
            return;
        }

        WSAccMgr accMgr = FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
        // The handler is assigned before the request, so the result comes back to this panel.
        accMgr.OnModifPasswold = OnModifPasswold;
        accMgr.ModifPasswold(email.text.Trim(), oldPassword.text.Trim(), newPassword.text.Trim());
    }

    //Modif回调
    private void OnModifPasswold(int resultType, string code, string message)
    {
        // Unlike the login panels, a failure leaves every field as it was, so the user can correct
        // it and try again.
        if (resultType == -1 || resultType == -2)
        {
            TipBoxCtrl.Instance.Show(message);
            return;
        }

        if (resultType == 1)
        { 
			//提示框确定回调
			TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("dranenex.acc.modifPwd.ok"), OnTipCallback);
        }
    }



    //回调
    void OnTipCallback(object sender, ChangeUIEventArgs args)
    {
        // Refreshes the account-info panel before this one hides.
        WSAccInfoUI accInfoUI = FindObjectOfType(typeof(WSAccInfoUI)) as WSAccInfoUI;
        accInfoUI.Init();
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
