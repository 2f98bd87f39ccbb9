/*
 * Drives two account buttons whose actions depend on the QUASANIAManager user state. Init finds
 * the manager and stores it in each button's Data, and the click handlers read it back from there.
 * Button one switches account when the user is bound and opens registration otherwise. Button two
 * opens login when the user is unbound; for a bound account that is not selfAcc it asks for
 * confirmation, and OnLogout acts on the answer.
 */
using UnityEngine;
using System;

public class CityInfoQUASANIAItemCtrl : MonoBehaviour {
	public GameObject btn1;
	public GameObject btn2;

	public void Init(){
		QUASANIAManager manager = GameObject.FindObjectOfType(typeof(QUASANIAManager)) as QUASANIAManager;
		btn1.GetComponent<UIButton>().Data = manager;
		btn2.GetComponent<UIButton>().Data = manager;
		UIEventListener.Get(btn1).onClick = OnPressBtn1Click;
		UIEventListener.Get(btn2).onClick = OnPressBtn2Click;
	}

	/// <summary>
	/// Callback for the confirm box. Command 2 closes it, logs out, and reopens login with
	/// OnSwitchAcc as the callback. Command 1 only closes it, and any other command keeps both the
	/// callback and the panel.
	/// </summary>
	private void OnLogout(int callBackCMD, System.Object sender, ChangeUIEventArgs args, out bool destoryCallBack, out bool closePanel, ChangeUIEventArgs attr){
		destoryCallBack = closePanel = false;
		
		if (callBackCMD == 2) {
			destoryCallBack = closePanel = true;				
			
			QUASANIAManager manager = GameObject.FindObjectOfType(typeof(QUASANIAManager)) as QUASANIAManager;
			manager.Logout();
			manager.loginCallback = new Action<bool, string> (manager.OnSwitchAcc);
			manager.OpenLogin(false);
		}
		else if(callBackCMD == 1){
			destoryCallBack = closePanel = true;
		}
	}

	private void OnPressBtn1Click(GameObject btn){
		QUASANIAManager manager = btn.GetComponent<UIButton>().Data as QUASANIAManager;
		btn1.transform.localScale = Vector3.one;
		if(manager.user.isbind){
			btn1.GetComponentInChildren<UILabel>().text = I18NManager.Instance.GetProp("dranenex.acc.title.switchAccount");
			manager.loginCallback = new Action<bool, string> (manager.OnSwitchAcc);
			manager.OpenLogin();
		}else{
			btn1.GetComponentInChildren<UILabel>().text = I18NManager.Instance.GetProp("dranenex.acc.title.register");
			manager.loginCallback = new Action<bool, string> (manager.OnRegister);
			manager.OpenRegister();
		}
	}

	private void OnPressBtn2Click(GameObject btn){
		QUASANIAManager manager = btn.GetComponent<UIButton>().Data as QUASANIAManager;
		btn2.transform.localScale = Vector3.one;
		if(!manager.user.isbind){
			btn2.GetComponentInChildren<UILabel>().text = I18NManager.Instance.GetProp("dranenex.acc.title.loginAccount");
			manager.loginCallback = new Action<bool, string> (manager.OnSwitchAcc);
			manager.OpenLogin();
		}else{
			// A bound self account gets no action from this button.
			if(!manager.user.selfAcc){
				btn2.transform.localScale = Vector3.one;
				btn2.GetComponentInChildren<UILabel>().text = I18NManager.Instance.GetProp("dranenex.acc.title.loginout");
				ConfirmBoxCtrl.Instance.OpenSelf(OnLogout, I18NManager.Instance.GetProp("account.logout"), ChangeUIEventArgs.Empty);
			}
		}
	}
}
