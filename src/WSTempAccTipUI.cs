/*
 * Shows a prompt for a temporary account. Awake connects the two buttons and finds the
 * WSAccountPanel on the parent object, and Start fills the localized labels. "Register now" hides
 * the prompt and asks the parent panel to open registration, while "later" only hides it.
 */
using System.Net.Sockets;
using UnityEngine;

public class WSTempAccTipUI : MonoBehaviour {

	public GameObject btnCancel;
    public GameObject btnRegister; 
    private WSAccountPanel panelManager;

    public UILabel lblRegisterNow;
    public UILabel lblDes1;
    public UILabel lblLaterSaid;

	void Awake () {
        UIEventListener.Get(btnCancel).onClick = OnPressCancel;
        UIEventListener.Get(btnRegister).onClick = OnPressRegister;
        // The parent object must carry a WSAccountPanel. It is looked up once, and OnPressRegister
        // relies on it.
        panelManager = transform.parent.GetComponent<WSAccountPanel>() ;
	}

	void Start () {
        InitLabel();
	}

    private void InitLabel()
    {
        lblRegisterNow.text = I18NManager.Instance.GetProp("Login.btn.xianzaizhuce");
        lblDes1.text = I18NManager.Instance.GetProp("Login.des1");
        lblLaterSaid.text = I18NManager.Instance.GetProp("Login.btn.yihouzaishuo");
    }


    private void OnPressRegister(GameObject obj)
    {
        // The prompt hides itself first, and then the parent panel opens the registration panel.
        gameObject.SetActive(false);
        //打开账号管理面板
        panelManager.OpenRegister();
    }

    //取消动作
    private void OnPressCancel(GameObject obj)
    {
        gameObject.SetActive(false); 
    }

    public void OpenSelf()
    {
        gameObject.SetActive(true);
    }
}
