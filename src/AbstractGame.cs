/*
 * Declares an interface for account, purchase and platform-service interaction: methods that
 * register listeners typed by the delegates in AbstractGameDefine, notification entry points for
 * purchase, payment, logout and loading events, and accessors for account ids, email, device token
 * and server time. Several requests pair an Add...Listener method with a Response... method taking
 * a result type, code and message, so a request handed to a listener is answered through this same
 * interface. Only the finish-notice, force-update, player-info, first-register and quit listeners
 * have a Remove method. The static AbstractGameDefine.AbstractGame property holds the shared
 * instance.
 */
using UnityEngine;

/// <summary>
/// 游戏的抽象接口
/// </summary>
public interface AbstractGame
{
	void AddFinishNoticeListener (AbstractGameDefine.OnFinishNoticeDelegate del);

	void RemoveFinishNoticeListener (AbstractGameDefine.OnFinishNoticeDelegate del);

	void AddForceUpdateListener (AbstractGameDefine.OnForceUpdateDelegate del);
	
	void RemoveForceUpdateListener (AbstractGameDefine.OnForceUpdateDelegate del);
	
	void AddLogOutListener (AbstractGameDefine.OnLogOutDelegate del);

	void OnBuyFinished ();

	void OnPayComplteted ();

	void OnLogOut ();

	/// <summary>
	/// sync has no default here, unlike LoadPlayerInfo below, so every caller must choose it.
	/// </summary>
	void SendLoadCityResource (bool sync);

	/// <summary>
	/// prid defaults to 0 when omitted; a long prid also appears in OnRequestPurchaseItemDelegate.
	/// </summary>
	void OnChargeDiamondBuy (int vip, long prid = 0);
	
	void OnChargeDiamondFailed ();

	// 开始登陆
	void StartLogin ();
	// 设置账号
	void SetChannelUuid (string uuid);
	// 获取账号
	string GetChannelUuid ();
	// 设置游戏中的UUID
	// 各个平台已经定义了不一样的UUID用于玩家绑定，游戏中的UUID是玩家切换角色、删除角色时使用的。
	void SetGameUuid (string uuid);
	// 获取游戏中的UUID
	string GetGameUuid ();
	// 获取游戏UUID
	string GetGameDranenexId ();
	//设置游戏UUID
	void SetGameDranenexId (string dranenexId);
	// 设置游戏中的Email
	void SetGameEmail (string email);
	// 获得游戏中的Email
	string GetGameEmail ();
	// 设置deviceToken
	void SetDeviceToken (string token);
	// 获得deviceToken
	string GetDeviceToken ();
	// 弹出服务器界面
	void ShowServerSelector ();
	// 进入游戏
	void LoginApp ();
	// 登陆成功监听
	void AddPlayerInfoLoadedListener (AbstractGameDefine.OnPlayerInfoLoadedDelegate del);
	// 移除登陆监听
	void RemovePlayerInfoLoadedListener (AbstractGameDefine.OnPlayerInfoLoadedDelegate del);
	// 添加第一次创建Player监听
	void AddPlayerInfoFirstRegister (AbstractGameDefine.OnPlayerInfoFirstRegister del);
	// 移除第一次创建Player监听
	void RemovePlayerInfoFirstRegister (AbstractGameDefine.OnPlayerInfoFirstRegister del);
	// 获取时间
	long ServerTime { get; set; }
	int RedeemEnabled { get; set; }
	// 下载资源完成
	void OnResponseLoaded ();
	// 登陆新账号
	void OnNewAccountLogined ();
	// 加载玩家信息
	void LoadPlayerInfo (bool sync = false);
	// 玩家信息加载完成
	void OnAfterPlayerInfoLoaded ();

	void AddRequestQuitListener (AbstractGameDefine.OnRequestQuitDelegate del);

	void RemoveRequestQuitListener (AbstractGameDefine.OnRequestQuitDelegate del);

	void AddRequestProductListener (AbstractGameDefine.OnRequestProductDelegate del);

	void AddRequestPurchaseItemListener (AbstractGameDefine.OnRequestPurchaseItemDelegate del);

	void AddRequestCustomerListener (AbstractGameDefine.OnRequestCustomerServiceDelegate del);
	
	void AddRequestCummunityPageListener (AbstractGameDefine.OnRequestCummunityPageServiceDelegate del);

	void AddRequestTapjoyActionCompleteListener (AbstractGameDefine.OnRequestTapjoyActionCompleteDelegate del);

	void AddRequestAdjustActionCompleteListener (AbstractGameDefine.OnRequestAdjustActionCompleteDelegate del);
    void AddRequestRegistEmailListener(AbstractGameDefine.OnRequestRegistEmailDelegate del);
    /// <summary>
    /// Reply side of the email registration request, whose listener receives email, password and
    /// user name.
    /// </summary>
    void ResponseRegistEmailCallBack(int resultType, string code, string message);

	void AddRequestLoginDranenexListener (AbstractGameDefine.OnRequestLoginDranenexDelegate del);
	/// <summary>
	/// Reply side of the login request; its listener also gets a login type plus sync and
	/// password-saving flags.
	/// </summary>
	void ResponseLoginDranenexCallBack (int resultType, string code, string message);

	void AddRequestModifyPWDListener (AbstractGameDefine.OnRequestModifyPWDDelegate del);
	/// <summary>
	/// Despite the Listener suffix this takes no delegate; its result type, code and message
	/// parameters match the other reply methods.
	/// </summary>
	void ResponseModifyPWDListener (int resultType, string code, string message);

	void AddHelpshiftShowFAQs(AbstractGameDefine.OnHelpshiftShowFAQs del);
}
