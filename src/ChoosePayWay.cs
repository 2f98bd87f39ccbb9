/*
 * Builds the pay-way selection panel. It sets the localized title and back text, creates one item
 * under the table for each prefab, and gives each item its array index as its pay-way type. It
 * then repositions the table, and the back button hides the panel through MIPayPanelManager.
 */
using UnityEngine;

public class ChoosePayWay : MonoBehaviour {
	public UITable table;
	public PayWayItemCtrl[] itemPrefab;
	public GameObject backBtn;
	public int payWayNum;

	public UILabel title;
	public UILabel btnText;

	void Start () {
		title.text = I18NManager.Instance.GetProp("pay.choose.pay.way.title");
		btnText.text = I18NManager.Instance.GetProp("pay.panel.back");
		UIEventListener.Get(backBtn).onClick = OnBackBtnPress;
		for(int i = 0; i < itemPrefab.Length; i ++){
			PayWayItemCtrl itemCtrl = NGUITools.AddChild(table.gameObject, itemPrefab[i].gameObject).GetComponent<PayWayItemCtrl>();
			itemCtrl.payWayType = i;
			itemCtrl.Init();
		}
		table.Reposition();
	}
	
	private void OnBackBtnPress(GameObject obj){
		MIPayPanelManager.Instance.HideChooseWayPanel();
	}
	

}
