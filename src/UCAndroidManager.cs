/*
 * Holds shared return codes and callback slots for UC asynchronous calls. Every member is static,
 * so a handler assigned here is shared by all instances. It stays until it is replaced. Nothing in
 * this class assigns or invokes these delegates itself.
 */
using UnityEngine;

public class UCAndroidManager : MonoBehaviour
{
    #region 一些常量的返回码
	public const int UC_SUCCESS = 0x0;
	/** 未初始化 */
	public const int UC_NO_INIT = -10;
	/** 未登录 */
	public const int UC_NO_LOGIN = -11;
	public const int UC_PAY_USER_EXIT = -500;
    #endregion

    #region 异步接口一些Action封装的回调
    /// <summary>
    /// The second argument is a nullable int, so a handler can receive no value there.
    /// </summary>
    public static System.Action<int, System.Nullable<int>> versionUpdateCallback;

    /**
     * 退出登录回调
     */
    public static System.Action sessionInvalidCallback;

    /**
	 * 游戏购买币回调
	 */
    public static System.Action<int> buyUCCallback;

    /**
	 * 购买成功回调
	 */
    public static System.Action<int> buySuccessCallback;

    /**
	 * 检查是否已经登录UC的回调
	 */
    public static System.Action<bool> loginStatusCallBack;

    /**
	 * 登陆回调
	 */
    public static System.Action<int, string> loginCallback;

    public static System.Action initCallBack;

    public static System.Action<int> payCallBack;

    public static System.Action<int> gameCenterCallBack;
    #endregion
}
