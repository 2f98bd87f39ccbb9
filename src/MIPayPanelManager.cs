/*
 * Switches between the pay-way chooser and the card payment panel by moving them rather than
 * deactivating them. A panel at the local origin is shown, and a panel at x=1200 is off to the
 * side. Instance finds the scene's component on first access and caches it.
 */
using UnityEngine;

public class MIPayPanelManager : MonoBehaviour {
	/// <summary>
	/// Stays null until Instance first finds a component; if the scene has none, Instance returns
	/// null.
	/// </summary>
	private static MIPayPanelManager mInstance = null;
	public static MIPayPanelManager Instance{
		get{
			if( mInstance == null ){
				mInstance = GameObject.FindObjectOfType(typeof(MIPayPanelManager)) as MIPayPanelManager;
			}			
			return mInstance; 
		}
	} 

	public CardPayPanel cardPayPanel;
	public ChoosePayWay choosePayWay;
	public ShopProductData productDatas = new ShopProductData();
	void Awake () {
		
	}

	void Start () {
		
	}
	public void ShowChooseWayPanel(){
		choosePayWay.gameObject.transform.localPosition = Vector3.zero;
		cardPayPanel.gameObject.transform.localPosition = new Vector3(1200,0,0);
		
	}

	public void ShowCardPayPanel(){
		cardPayPanel.gameObject.transform.localPosition = Vector3.zero; 
		choosePayWay.gameObject.transform.localPosition = new Vector3(1200,0,0);
	}


	/// <summary>
	/// Only moves the chooser away; the card panel keeps its position.
	/// </summary>
	public void HideChooseWayPanel(){
		choosePayWay.gameObject.transform.localPosition = new Vector3(1200,0,0);
	}

	public void HideCardPayPanel(){
		choosePayWay.gameObject.transform.localPosition = Vector3.zero;
		cardPayPanel.gameObject.transform.localPosition = new Vector3(1200,0,0);
	}

}
