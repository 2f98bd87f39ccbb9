/*
 * Start binds a click handler on the select button that only prints the toggle's name; UnSelect
 * clears the toggle.
 */
using UnityEngine;

public class PayCardTypeItem : MonoBehaviour {
	public UILabel cardInfo;
	public GameObject selectBtn;
	public string cardType;
	public int index;
	public UIToggle uiToggle;
	// Use this for initialization
	void Start () {
		UIEventListener.Get(selectBtn).onClick = OnSelectBtnPress;
		
	}
	private void OnSelectBtnPress(GameObject obj){
		print("select btn press:"+uiToggle.name + "_num:"+ uiToggle.name);
	}
	private void UnSelect(){
		uiToggle.value = false;
	}
}
