/*
 * Fills the account info panel from the account held by WSAccMgr and wires its buttons to the
 * matching WSAccountPanel screens. A bound account gets modify-password and switch-account
 * actions; an unbound one gets register and login actions. The logout button appears only when
 * WSAccMgr.SelfAccount() is false. Init needs a WSAccMgr in the scene and can be called again to
 * refresh the labels and rebind the buttons. Logout goes through a confirm box, and its answer
 * code decides whether to log out and reload scene 1.
 */
using UnityEngine;

public class WSAccInfoUI:MonoBehaviour
{
	public GameObject btnModify;
	public GameObject btnSwitch;
	public GameObject btnLoginOut;
	public UILabel accInfo;
	public GameObject fbBtn;
	public UILabel fbInfo;
	private void Awake()
	{
		// fbBtn and fbInfo start hidden by zero scale; nothing in this class shows them again.
		fbBtn.transform.localScale = Vector3.zero;
		fbInfo.transform.localScale = Vector3.zero;
	}
	public void Init()
	{
			WSAccMgr wsAccMgr = FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
		//是否绑定WS账户
		if(wsAccMgr.dranenexUser._dranenex_isbind == (int)SELF.bind_type.yes){
			accInfo.text=string.Format(I18NManager.Instance.GetProp("dranenex.acc.title.email") ,wsAccMgr.dranenexUser._dranenex_wsmail);
			
			btnModify.GetComponentInChildren<UILabel>().text = I18NManager.Instance.GetProp("dranenex.acc.title.modifyPwd");
			btnSwitch.GetComponentInChildren<UILabel>().text = I18NManager.Instance.GetProp("dranenex.acc.title.switchAccount");
			UIEventListener.Get(btnModify).onClick=OnModifyBtnClick1;
			UIEventListener.Get(btnSwitch).onClick=OnSwitchBtnClick1;
		}else{
			accInfo.text=string.Format(I18NManager.Instance.GetProp("dranenex.acc.title.tempName") ,wsAccMgr.dranenexUser._dranenex_username);
			btnModify.GetComponentInChildren<UILabel>().text = I18NManager.Instance.GetProp("dranenex.acc.title.register");
			btnSwitch.GetComponentInChildren<UILabel>().text = I18NManager.Instance.GetProp("dranenex.acc.title.loginAccount");
			UIEventListener.Get(btnModify).onClick=OnModifyBtnClick2;
			UIEventListener.Get(btnSwitch).onClick=OnSwitchBtnClick2;
		}

		//是否是游客SelfAccount
		if(wsAccMgr.SelfAccount())
		{
			// Zero scale hides the logout button without deactivating it; the other branch
			// restores it to full scale.
			btnLoginOut.transform.localScale=Vector3.zero;
		}
		else
		{
			btnLoginOut.transform.localScale=Vector3.one;
			btnLoginOut.GetComponentInChildren<UILabel>().text=I18NManager.Instance.GetProp("dranenex.acc.title.loginout");
			UIEventListener.Get(btnLoginOut).onClick=OnLoginOutBtnClick;
		}

	}
	private void OnModifyBtnClick1(GameObject btn)
	{
		WSAccountPanel accountPanel = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
		accountPanel.OpenModifyPwd();
	}
	private void OnModifyBtnClick2(GameObject btn)
	{
		WSAccountPanel accountPanel = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
		accountPanel.OpenRegister();
	}
	private void OnSwitchBtnClick1(GameObject btn)
	{
		WSAccountPanel accountPanel = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
		accountPanel.OpenSwitchAccount();
	}
	private void OnSwitchBtnClick2(GameObject btn)
	{
		WSAccountPanel accountPanel = FindObjectOfType(typeof(WSAccountPanel)) as WSAccountPanel;
		accountPanel.OpenLoginWithCheck(true);
	}
	private void OnLoginOutBtnClick(GameObject btn)
	{
		ConfirmBoxCtrl.Instance.OpenSelf(OnLogout, I18NManager.Instance.GetProp("account.logout"), ChangeUIEventArgs.Empty);
	}
	
	private void OnBindAccount(int resultType,string code,string message)
	{
		if(resultType == (int)SELF.login_result_type_en.failed || resultType == (int)SELF.login_result_type_en.timeout)
		{
			TipBoxCtrl.Instance.Show(message);
			return;
		}
		if(resultType == (int)SELF.login_result_type_en.success)
		{
            WSAccMgr wsAccMgr = FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
            if (wsAccMgr.SelfAccount())
            {
                DranenexUser.SaveAndroidDranenexId(wsAccMgr.dranenexUser, wsAccMgr.macAddr);
            }
            TipBoxCtrl.Instance.Show(I18NManager.Instance.GetProp("dranenex.acc.fb.bind.ok"), OnTipCallback, null, ChangeUIEventArgs.Empty);
		}
	}

	/// <summary>
	/// Looks the panel up again instead of using this, and re-runs Init so the labels match the new
	/// bind state; it does nothing when no panel is in the scene.
	/// </summary>
	private void OnTipCallback(object sender, ChangeUIEventArgs args)
	{
		WSAccInfoUI accInInfo = FindObjectOfType(typeof(WSAccInfoUI)) as WSAccInfoUI;
		if(accInInfo != null)
		{
			accInInfo.Init();
		}

	}

	private void OnPressBindFB(GameObject obj)
	{
	}

    //请求退出事件  回调
    void OnLogout(int callBackCMD, object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr)
    {
        // C# requires both out flags to be assigned on every path, so they start false.
        destoryCallBack = closePanel = false;
        if (callBackCMD == 2) {
            WSAccMgr accMgr = FindObjectOfType(typeof(WSAccMgr)) as WSAccMgr;
            accMgr.Logout();
            destoryCallBack = closePanel = true;
            StartCoroutine(ChannelUtil.LoadScene(1));
        } else if (callBackCMD == 1) {
            destoryCallBack = closePanel = true;
        }
    }
}
