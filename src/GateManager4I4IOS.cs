/*
 * Configures the gate connection for the current channel and starts login. Init either skips setup
 * once, marking account_id as -1, or reads per-channel settings from ScopeHolder.globalAttr. It
 * then publishes the gate URL, app name, version and channel into ScopeHolder.attr, registers
 * callbacks with AbstractGame and calls StartLogin. CheckAccount sets the flag that the next Init
 * reads. After the finish notice a player-info listener is added, and a force-update notice opens
 * its URL.
 */
using System;
using UnityEngine;
using static AbstractGameDefine;

public class GateManager4I4IOS : GateEntry {

	private static bool playSplash = false;
	
	private static readonly int LK_LOGIN_GATE = -105;
	private static readonly int LK_LOGIN_ACCOUNT = -100;
	
	private string gateUrl = "http://gate.example/";
	private string appName = "sg_ipad";
	private string channel = "asios";
	private bool running = true;
	private bool inited = false;
	private string license = "first";
	private string title = null;
	private string url = null;
	private string uuid = "YOUR_APP_UUID";
	private string[] buttonLater = new string[2];
	
	/// <summary>
	/// When false, the next Init only marks account_id as -1 and resets this flag to true, so a
	/// skip lasts for one call.
	/// </summary>
	private bool needCheckAcc = true;
	
	void Awake() {
		
		DontDestroyOnLoad(this.gameObject);
	}
	
	public override void Init() {
		if (!this.needCheckAcc) {
			
			ScopeHolder.attr["account_id"] = -1;
			needCheckAcc = true;
			return;
		}
		
		// This value prefixes each per-channel key below; for a value X, Init reads X.uuid,
		// X.appName, X.channel and X.gateUrl.
		string channelPlatformName =ScopeHolder.globalAttr["current_stype"];
		
		
		AbstractGameDefine.AbstractGame.SetChannelUuid(ScopeHolder.globalAttr[channelPlatformName+".uuid"]);
		appName = ScopeHolder.globalAttr[channelPlatformName+".appName"];
		channel = ScopeHolder.globalAttr[channelPlatformName+".channel"];
		gateUrl = ScopeHolder.globalAttr[channelPlatformName+".gateUrl"];
	
		
		
		// Only the exact string "True" swaps in the test gate, and it does so before gateUrl is
		// published below.
		if("True".Equals(ScopeHolder.globalAttr["debug"])) {
			gateUrl = ScopeHolder.globalAttr["test_gate_url"];
		}
	
		
		Debug.Log("======//Channel Info: "+channelPlatformName+"/"+appName+"/"+channel+"/"+uuid +"//======");
		
		// Session id and game uuid start at "-1" before login begins.
		ScopeHolder.attr["session_id"] = "-1";
		AbstractGameDefine.AbstractGame.SetGameUuid("-1");
		ScopeHolder.attr["http_svr_url"] = this.gateUrl;
		ScopeHolder.attr["app_name"] = this.appName;
		// app_ver gets the uuid field, which Init never reassigns; the channel uuid read above
		// goes only to SetChannelUuid.
		ScopeHolder.attr["app_ver"] = this.uuid;
		ScopeHolder.attr["app_channel"] = this.channel;
		
		AbstractGameDefine.AbstractGame.AddRequestProductListener(RequestProduct);
		AbstractGameDefine.AbstractGame.AddRequestPurchaseItemListener(RequestPurchaseItem);
		AbstractGameDefine.AbstractGame.AddRequestCustomerListener(RequestCustomer);
		AbstractGameDefine.AbstractGame.AddRequestCummunityPageListener(RequestCummunityPage);
		AbstractGameDefine.AbstractGame.AddFinishNoticeListener(OnShowFinish);
		AbstractGameDefine.AbstractGame.StartLogin();
		AbstractGameDefine.AbstractGame.AddForceUpdateListener(OnForceUpdate);
	}
	
	
	private void RequestCustomer(){
	}

	private void RequestCummunityPage(string inviteCode){
	}
	
	private void RequestProduct(){
	}
	
	private void RequestPurchaseItem(string prodId, int price, long prid, string orderId, string productName, string exData=""){
	}
	
	/// <summary>
	/// The player-info listener is attached only after the finish notice fires, not during Init.
	/// </summary>
	private void OnShowFinish() {
		AbstractGameDefine.AbstractGame.AddPlayerInfoLoadedListener(OnPlayerInfoLoaded);
	}
	
	private void OnPlayerInfoLoaded(IPlayerInfo info) {
	}
	
	
	// callback
	public void OnForceUpdate(string url){
		Application.OpenURL(url);
	}


	/// <summary>
	/// The flag is read by the next Init call.
	/// </summary>
	public override void CheckAccount(bool check) {
		this.needCheckAcc = check;
	}

	public string GetUniqLid() {
		return AbstractGameDefine.AbstractGame.GetGameUuid();
	}
}

/// <summary>
/// Update-check status codes; vivoErrorCode below repeats the same names and the values 0 to 6.
/// </summary>
public enum DkErrorCode {
    UPDATESTATUS_NONE                   =  0,   // 成功不需要升级
    UPDATESTATUS_CHECK_FAILURE          =  1,   // 检查更新失败
    UPDATESTATUS_CANCEL_RECOMMEND_UPDATE=  2,   // 非强制升级取消升级
    UPDATESTATUS_CANCEL_FORCES_UPDATE   =  3,   // 强制升级取消升级
    UPDATESTATUS_APP_RECOMMAND_UPDATE   =  4,   // 出现非强制升级更新
    UPDATESTATUS_APP_FORCES_UPDATE      =  5,   // 出现强制升级更新
    UPDATESTATUS_NET_ERROR              =  6    // 出现网络问题
};

public enum vivoErrorCode {
	UPDATESTATUS_NONE                   =  0,   // 成功不需要升级
    UPDATESTATUS_CHECK_FAILURE          =  1,   // 检查更新失败
    UPDATESTATUS_CANCEL_RECOMMEND_UPDATE=  2,   // 非强制升级取消升级
    UPDATESTATUS_CANCEL_FORCES_UPDATE   =  3,   // 强制升级取消升级
    UPDATESTATUS_APP_RECOMMAND_UPDATE   =  4,   // 出现非强制升级更新
    UPDATESTATUS_APP_FORCES_UPDATE      =  5,   // 出现强制升级更新
    UPDATESTATUS_NET_ERROR              =  6    // 出现网络问题
};
