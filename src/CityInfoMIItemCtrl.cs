/*
 * Holds references to a logout button and two labels, with no behaviour.
 */
using UnityEngine;

public class CityInfoMIItemCtrl : MonoBehaviour {
	public UIButton logoutBtn;
	public UILabel logoutLabel;
	public UILabel tileText;


}
