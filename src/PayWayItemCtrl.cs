/*
 * Init, called by ChoosePayWay after creating the item, binds an empty click handler to the
 * button.
 */
using UnityEngine;

public class PayWayItemCtrl : MonoBehaviour {
	public int payWayType;
	public GameObject btn;

	public void Init(){
		print("btn.SetValueChangedDelegate (OnBtnPress);");
		UIEventListener.Get(btn.gameObject).onClick = OnBtnPress;
	}
		
	private void OnBtnPress(GameObject obj){

	}
}
