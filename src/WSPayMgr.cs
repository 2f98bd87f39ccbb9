/*
 * Runs a web payment: it registers an order over HTTP, then starts an in-app purchase with the
 * returned order id as payload. It also sends a separate notify request when asked. Awake wires
 * this object's handlers to the shared NetClient, and OnHttpResponse routes each reply by the
 * request code passed to HttpGet. SendWSPayOrder stores the item id in productID for the order
 * callback to use, so a second order sent before the first reply replaces it.
 */
using UnityEngine;
using UJNet;
using System;
using LitJson;

public class WSPayMgr : MonoBehaviour {

	//订单回调接口的URL
	private const string ORDERURL = 
		"http://payment.example:7799/order/register";
	private const int RC_REQUEST = 10001;
	private const string PAY_CHANNEL_ID = "001001003";
	private const string PLATFORM = "add";
	private const string LANGUAGE = "en";
	public const string CURRENCY = "USD"; //货币代码
	/// <summary>
	/// Static so that the static SendWSPayNotify can use it. It stays null until Awake has run.
	/// </summary>
	private static NetClient client;
	private string productID;
	
	private const int REQUEST_PAY_ORDER = -10000;
	private const int REQUEST_PAY_NOTIFY = -10001;

	// Use this for initialization
	void Awake () {
		client = UJNetManager.Instance.Client;
		client.AddHttpResponseListener(OnHttpResponse);
		client.AddHttpErrorListener(OnHttpError);
		DontDestroyOnLoad(gameObject);
	}


	private void OnHttpError(Exception ex, int locker) 
	{
		Debug.LogError(ex.Message);
	}

    //用户ID，服务器ID，价格，itemID
	public void SendWSPayOrder(string userID, string serverID, int price,string itemId)
	{
		this.productID = itemId;

		JsonData data = new JsonData();
		string stype = ScopeHolder.globalAttr["current_stype"];
		Debug.Log("SendWSPayOrde.userId" + userID);
		data["user_id"] = string.Format("ACC-WS-{0}", userID);
		data["server_id"] = serverID;
		// The price arrives in hundredths, so 499 is sent as 4.99.
		data["price"] = (float)price / 100f;
		data["item_id"] = itemId;
		data["is_test"] = true;
		// The channel is looked up under the current stype plus ".channel": stype "abc" reads
		// "abc.channel".
		data["lg_channel_id"] =	ScopeHolder.globalAttr[string.Format("{0}.channel", stype)]; 
		data["currency"] = CURRENCY;
		data["pay_channel_id"] = PAY_CHANNEL_ID;
		data["language"] =LANGUAGE;
		data["app_id"] = "YOUR_APP_ID";
		data["platform"] = PLATFORM;
		data["role_id"] = "";

		data["var_str1"] = "";
		data["var_str2"] = "";
		data["var_str3"] = "";
	    Debug.Log("SendWSPayOrderhttp://payment.example:7799/order/register?protocol=" + data.ToJson());
	    // This request code comes back as cmd in OnHttpResponse and selects
	    // OnRequestPayOrderCallBack.
	    client.HttpGet("http://payment.example:7799/order/register?protocol=" + data.ToJson(), null, REQUEST_PAY_ORDER);
	    
	}
	
	private void OnHttpResponse(int cmd, string resp) {
		// Codes other than the two below are ignored.
		switch (cmd)
		{
			case REQUEST_PAY_ORDER:
				OnRequestPayOrderCallBack(resp);
				break;
			case REQUEST_PAY_NOTIFY:
				OnRequestPayNotifyCallBack(resp);
				break;
		}
	}
	/// <summary>
	/// Handles the response to the pay order request.
	/// </summary>
	/// <param name="str">Resp.</param>
	private void OnRequestPayOrderCallBack(string str)
	{
		Debug.Log("OnRequestPayOrderCallBack~~" + str);
		JsonData jd = JsonMapper.ToObject(str);
		int state_code = (int)jd["state_code"];
		string order_id = "";
		string messager = "";
		// Only state_code 1 goes on to the purchase. Any other code reports the failure to the
		// game and shows the server message.
		if(state_code == 1)
		{
			order_id = (string)jd["order_id"];
	        IabPurchase(productID, order_id);
		}else{
			AbstractGameDefine.AbstractGame.OnChargeDiamondFailed();
			messager = (string)jd["message"];
			TipBoxCtrl.Instance.Show(messager);
		}
	}
	/// <summary>
	/// 发送回调请求
	/// </summary>
	/// <param name="url">URL.</param>
	public static void SendWSPayNotify(string url)
	{
		// Long URLs are logged in two parts: a 1000-character URL logs its first 800 characters
		// with the prefix, then the other 200.
		if (url.Length > 800)
		{
			Debug.Log("SendWSPayNotify" + url.Substring(0,800));
			Debug.Log(url.Substring(800,url.Length-800));
		}
		else
		{
			Debug.Log("SendWSPayNotify" + url);
		}
		client.HttpGet(url,null,REQUEST_PAY_NOTIFY);
	}

	private void OnRequestPayNotifyCallBack(string str)
	{
		Debug.Log("RequestPayNotify=" + str);
		JsonData jd = JsonMapper.ToObject(str);
		int state_code = (int) jd["stateCode"];
		AbstractGameDefine.AbstractGame.OnChargeDiamondBuy(state_code, 0);
		string messager = (string) jd["message"];
	}

    
    private void IabPurchase (string productID, string payload)
    {
        // ret[0] holds the outcome. True logs the purchase info, and false logs the message and
        // reports a failed charge to the game.
        iabWrapper.purchase(productID, RC_REQUEST, payload, ret =>
        {
            Debug.Log("purchase.callBack()");
            if ((bool)ret[0])
            {
                string info = (string)ret[1];
                string signature = (string)ret[2];
                Debug.Log("purchaseinfo:" + info);
            }
            else
            {
                string msg = (string)ret[1];
                string response = (string)ret[2];
                Debug.Log("purchase cancelled msg:" + msg);
                AbstractGameDefine.AbstractGame.OnChargeDiamondFailed();
            }
        });
    }

    void OnApplicationQuit ()
    {
        iabWrapper.dispose();
    }
}
