/// <summary>
/// 定义所有的参与交互的数据类型，用于反射和接口调用
/// </summary>
public class AbstractGameDefine
{
	// 设置静态实例，由与IOS与Android包装类通信使用
	private static AbstractGame m_Instance;
	/// <summary>
	/// Because the backing field is static, a later assignment replaces the instance seen by every
	/// reader, and reads return null until a value is assigned. The delegates below are the
	/// parameter types of AbstractGame's listener methods, so this class bundles the shared
	/// instance with its callback signatures.
	/// </summary>
	public static AbstractGame AbstractGame {
		// Returns the stored reference as is, with no lazy creation.
		get { return m_Instance;}
		// Accepts null too, which clears the shared instance.
		set { m_Instance = value;}
	}

	// 强制升级消息
	public delegate void OnForceUpdateDelegate (string url);
	// 结束界面
	public delegate void OnFinishNoticeDelegate ();

	// 退出游戏的消息定义
	public delegate void OnRequestQuitDelegate (int nFlag);

	// 玩家切换消息
	public delegate void OnLogOutDelegate ();

	// 加载玩家信息完成
	public delegate void OnPlayerInfoLoadedDelegate (IPlayerInfo info);

	// 当玩家信息第一次被创建的时候
	public delegate void OnPlayerInfoFirstRegister (IPlayerInfo info);

	// 把Json发送到Android平台让其处理支付请求
	public delegate void OnRequestProductDelegate ();

	// 发送请求购买的产品到IOS平台
	public delegate void OnRequestPurchaseItemDelegate (string prodId, int price = 0, long prid = 0, string orderId = "", string productName="", string exData = "");
	
	// 请求客户服务Helpshift
	public delegate void OnRequestCustomerServiceDelegate ();
	
	// 请求客户服务Helpshift 后台概率跳转到某一个分类界面
	public delegate void OnRequestCummunityPageServiceDelegate (string inviteCode);

	// 申请跳转到天乐积分墙
	public delegate void OnRequestTapjoyActionCompleteDelegate (string TapjoyID);
	
	// 申请跳转到Adjust调用
	public delegate void OnRequestAdjustActionCompleteDelegate (string AdjustID, double revenue);

	// 申请绑定游戏账号
	public delegate void OnRequestRegistEmailDelegate(string email, string passwold,string username);

	// 申请登录账号请求
	public delegate void OnRequestLoginDranenexDelegate (int loginType, string email, string passwold,bool sync,bool isAutoSavePassword);

    // 申请重置密码
    public delegate void OnRequestModifyPWDDelegate(string email, string oldPasswold, string newPasswold);

	// 请求HelpshiftShowFAQs调用Helpshift页面
	public delegate void OnHelpshiftShowFAQs ();
}
