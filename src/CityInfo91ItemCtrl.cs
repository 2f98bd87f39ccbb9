/*
 * Init fills the labels of both buttons and the picture title with localized text.
 */
using UnityEngine;

public class CityInfo91ItemCtrl : MonoBehaviour {
	public UIButton center91Btn;
	public UIButton logoutBtn;

	public UILabel picTitle;

	public void Init(){
		center91Btn.GetComponentInChildren<UILabel>().text = I18NManager.Instance.GetProp("91.city.info.btn.center");
		logoutBtn.GetComponentInChildren<UILabel>().text = I18NManager.Instance.GetProp("91.city.info.btn.logout");
		picTitle.text = I18NManager.Instance.GetProp("91.city.info.pic");
	}
}
