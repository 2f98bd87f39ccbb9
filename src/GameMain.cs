/*
 * Registers itself as AbstractGameDefine.AbstractGame, survives scene loads and listens to every
 * server response. Start hands control to the GateEntry on the same object, and it does so again
 * after each scene load. StartLogin fires the notice-finished listeners, ShowServerSelector goes
 * through LoginApp to LoadPlayerInfo, and OnResponse turns the cmd 102 answer into a PlayerInfo
 * for the loaded listeners, plus the first-register listeners once after OnNewAccountLogined. Buy
 * and pay completions reload the player the same way.
 */
using System.Collections.Generic;
using UnityEngine;
using UJNet;
using UJNet.Data;

/// <summary>
/// The game behind AbstractGame, on the launched Game prefab beside the channel's gate. The game's
/// screens that are not here (notice board, server list, city) are passed straight through: the
/// notice finishes at once, the server list logs in at once, and the player is loaded.
/// </summary>
public class GameMain : MonoBehaviour, AbstractGame
{
	/// <summary>
	/// Used both as the command sent and as the last SendRequest argument, and OnResponse matches
	/// answers on it.
	/// </summary>
	public const int CMD_PLAYER_INFO = 102;

	private AbstractGameDefine.OnFinishNoticeDelegate finishNoticeListeners;
	private AbstractGameDefine.OnForceUpdateDelegate forceUpdateListeners;
	private AbstractGameDefine.OnLogOutDelegate logOutListeners;
	/// <summary>
	/// A list rather than a multicast delegate; OnResponse copies it with ToArray before calling,
	/// so a listener may remove itself while being called.
	/// </summary>
	private List<AbstractGameDefine.OnPlayerInfoLoadedDelegate> playerInfoLoadedListeners = new List<AbstractGameDefine.OnPlayerInfoLoadedDelegate> ();
	private AbstractGameDefine.OnPlayerInfoFirstRegister firstRegisterListeners;
	private AbstractGameDefine.OnRequestQuitDelegate requestQuitListeners;
	private AbstractGameDefine.OnRequestProductDelegate requestProductListeners;
	private AbstractGameDefine.OnRequestPurchaseItemDelegate requestPurchaseItemListeners;
	private AbstractGameDefine.OnRequestCustomerServiceDelegate requestCustomerListeners;
	private AbstractGameDefine.OnRequestCummunityPageServiceDelegate requestCummunityPageListeners;
	private AbstractGameDefine.OnRequestTapjoyActionCompleteDelegate requestTapjoyActionCompleteListeners;
	private AbstractGameDefine.OnRequestAdjustActionCompleteDelegate requestAdjustActionCompleteListeners;
	private AbstractGameDefine.OnRequestRegistEmailDelegate requestRegistEmailListeners;
	private AbstractGameDefine.OnRequestLoginDranenexDelegate requestLoginDranenexListeners;
	private AbstractGameDefine.OnRequestModifyPWDDelegate requestModifyPWDListeners;
	private AbstractGameDefine.OnHelpshiftShowFAQs helpshiftShowFAQsListeners;

	private string channelUuid;
	private string gameUuid;
	private string gameDranenexId;
	private string gameEmail;
	private string deviceToken;
	/// <summary>
	/// Set by OnNewAccountLogined and cleared only when first-register listeners exist and a good
	/// player answer arrives; with no such listener it stays set.
	/// </summary>
	private bool newAccount;

	public long ServerTime { get; set; }

	public int RedeemEnabled { get; set; }

	void Awake ()
	{
		// Set in Awake so other scripts can reach the game before any Start runs.
		AbstractGameDefine.AbstractGame = this;
		DontDestroyOnLoad (gameObject);
		// The listener is never removed in this class; it sees every command, and OnResponse
		// filters.
		UJNetManager.Instance.Client.AddResponseListener (OnResponse);
	}

	void Start ()
	{
		GateEntry gate = GetComponent<GateEntry> ();
		// Expects a GateEntry on the same GameObject; GetComponent gives null otherwise and the
		// call throws.
		gate.OnInit ();
	}

	/// <summary>
	/// After a scene load (a login, a switch or a logout on the account screens) the sign-in runs
	/// again with what the account screens saved.
	/// </summary>
	void OnLevelWasLoaded (int level)
	{
		// Reruns the gate's OnInit, so the sign-in starts over with whatever the account screens
		// stored before the load.
		Start ();
	}

	/// <summary>
	/// Removing a delegate that was never added leaves the chain unchanged.
	/// </summary>
	public void AddFinishNoticeListener (AbstractGameDefine.OnFinishNoticeDelegate del) { finishNoticeListeners += del; }

	public void RemoveFinishNoticeListener (AbstractGameDefine.OnFinishNoticeDelegate del) { finishNoticeListeners -= del; }

	public void AddForceUpdateListener (AbstractGameDefine.OnForceUpdateDelegate del) { forceUpdateListeners += del; }

	public void RemoveForceUpdateListener (AbstractGameDefine.OnForceUpdateDelegate del) { forceUpdateListeners -= del; }

	public void AddLogOutListener (AbstractGameDefine.OnLogOutDelegate del) { logOutListeners += del; }

	/// <summary>
	/// Duplicates are kept, so a listener added twice is called twice; Remove drops only its first
	/// entry.
	/// </summary>
	public void AddPlayerInfoLoadedListener (AbstractGameDefine.OnPlayerInfoLoadedDelegate del) { playerInfoLoadedListeners.Add (del); }

	public void RemovePlayerInfoLoadedListener (AbstractGameDefine.OnPlayerInfoLoadedDelegate del) { playerInfoLoadedListeners.Remove (del); }

	public void AddPlayerInfoFirstRegister (AbstractGameDefine.OnPlayerInfoFirstRegister del) { firstRegisterListeners += del; }

	public void RemovePlayerInfoFirstRegister (AbstractGameDefine.OnPlayerInfoFirstRegister del) { firstRegisterListeners -= del; }

	public void AddRequestQuitListener (AbstractGameDefine.OnRequestQuitDelegate del) { requestQuitListeners += del; }

	public void RemoveRequestQuitListener (AbstractGameDefine.OnRequestQuitDelegate del) { requestQuitListeners -= del; }

	public void AddRequestProductListener (AbstractGameDefine.OnRequestProductDelegate del) { requestProductListeners += del; }

	public void AddRequestPurchaseItemListener (AbstractGameDefine.OnRequestPurchaseItemDelegate del) { requestPurchaseItemListeners += del; }

	public void AddRequestCustomerListener (AbstractGameDefine.OnRequestCustomerServiceDelegate del) { requestCustomerListeners += del; }

	public void AddRequestCummunityPageListener (AbstractGameDefine.OnRequestCummunityPageServiceDelegate del) { requestCummunityPageListeners += del; }

	public void AddRequestTapjoyActionCompleteListener (AbstractGameDefine.OnRequestTapjoyActionCompleteDelegate del) { requestTapjoyActionCompleteListeners += del; }

	public void AddRequestAdjustActionCompleteListener (AbstractGameDefine.OnRequestAdjustActionCompleteDelegate del) { requestAdjustActionCompleteListeners += del; }

	public void AddRequestRegistEmailListener (AbstractGameDefine.OnRequestRegistEmailDelegate del) { requestRegistEmailListeners += del; }

	public void AddRequestLoginDranenexListener (AbstractGameDefine.OnRequestLoginDranenexDelegate del) { requestLoginDranenexListeners += del; }

	public void AddRequestModifyPWDListener (AbstractGameDefine.OnRequestModifyPWDDelegate del) { requestModifyPWDListeners += del; }

	public void AddHelpshiftShowFAQs (AbstractGameDefine.OnHelpshiftShowFAQs del) { helpshiftShowFAQsListeners += del; }

	public void SetChannelUuid (string uuid) { channelUuid = uuid; }

	public string GetChannelUuid () { return channelUuid; }

	public void SetGameUuid (string uuid) { gameUuid = uuid; }

	public string GetGameUuid () { return gameUuid; }

	public string GetGameDranenexId () { return gameDranenexId; }

	public void SetGameDranenexId (string dranenexId) { gameDranenexId = dranenexId; }

	public void SetGameEmail (string email) { gameEmail = email; }

	public string GetGameEmail () { return gameEmail; }

	public void SetDeviceToken (string token) { deviceToken = token; }

	public string GetDeviceToken () { return deviceToken; }

	/// <summary>
	/// The notice board is not here: the notice is over at once.
	/// </summary>
	public void StartLogin ()
	{
		Debug.Log ("Notice board: the notice is over");
		// With no listener the notice just ends and nothing follows.
		if (finishNoticeListeners != null) {
			finishNoticeListeners ();
		}
	}

	/// <summary>
	/// The server list is not here: the player logs in to the one server at once.
	/// </summary>
	public void ShowServerSelector ()
	{
		Debug.Log ("Server list: logging in to the one server");
		LoginApp ();
	}

	public void LoginApp ()
	{
		LoadPlayerInfo (false);
	}

	public void OnNewAccountLogined ()
	{
		newAccount = true;
	}

	/// <summary>
	/// Asks the game server for the player (cmd 102) by account id, or by the player's login id
	/// while no account id is known.
	/// </summary>
	public void LoadPlayerInfo (bool sync = false)
	{
		object aid, lid;
		UJObject param = UJObject.NewInstance ();
		// account_id must convert to a long; when the key is absent, -1 is sent.
		param.PutLong ("aid", ScopeHolder.attr.TryGetValue ("account_id", out aid) ? System.Convert.ToInt64 (aid) : -1);
		// Example: with gameUuid "-1" and req_auth_key "k1", uid is "k1"; with neither a usable
		// uuid nor that key, uid is null. The scope value must be a string for the cast.
		param.PutUtfString ("uid", string.IsNullOrEmpty (gameUuid) || gameUuid == "-1" ? (ScopeHolder.attr.TryGetValue ("req_auth_key", out lid) ? (string)lid : null) : gameUuid);
		// sync passes straight through; every caller here passes false.
		UJNetManager.Instance.Client.SendRequest (null, CMD_PLAYER_INFO, param, sync, CMD_PLAYER_INFO);
	}

	private void OnResponse (int cmd, UJObject param)
	{
		// Any other command, or an answer with no data, is left to other listeners.
		if (cmd != CMD_PLAYER_INFO || param == null) {
			return;
		}
		// Any state other than 1 shows the server's msg, and no listener is told.
		if (param.GetInt ("state") != 1) {
			TipBoxCtrl.Instance.Show (param.GetUtfString ("msg"));
			return;
		}
		PlayerInfo info = new PlayerInfo (param);
		Debug.Log ("Player loaded: " + info.Name + ", city level " + info.CityLevel + ", " + info.ServerName);
		foreach (AbstractGameDefine.OnPlayerInfoLoadedDelegate listener in playerInfoLoadedListeners.ToArray ()) {
			listener (info);
		}
		// Runs after all loaded listeners, and only once per OnNewAccountLogined call.
		if (newAccount && firstRegisterListeners != null) {
			newAccount = false;
			firstRegisterListeners (info);
		}
	}

	/// <summary>
	/// The sign-in is over.
	/// </summary>
	public void OnAfterPlayerInfoLoaded ()
	{
		// Hides the loading panel; the player waits for its absence before adding the city's
		// scene.
		LevelLoadCtrl.Instance.HidePanel ();
	}

	public void OnLogOut ()
	{
		if (logOutListeners != null) {
			logOutListeners ();
		}
	}

	/// <summary>
	/// What the native side sends when the game asks for an attribution event: its token, then
	/// ":" and the revenue when it has one (one that is not a number is tracked as none).
	/// </summary>
	public void RequestAdjustAction (string request)
	{
		// Example: "tok:9.99" gives ("tok", 9.99); "tok" and "tok:abc" give ("tok", -1); "tok:1:2"
		// gives ("tok", 1), later parts ignored.
		string[] parts = request.Split (':');
		double revenue;
		// Invariant culture with Float style accepts a dot and an exponent but no group separator,
		// so "9,99" is tracked as -1.
		if (parts.Length < 2 || !double.TryParse (parts [1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out revenue)) {
			revenue = -1;
		}
		if (requestAdjustActionCompleteListeners != null) {
			requestAdjustActionCompleteListeners (parts [0], revenue);
		}
	}

	/// <summary>
	/// Only logs, then reloads the player so the new balance and VIP data reach the loaded
	/// listeners.
	/// </summary>
	public void OnChargeDiamondBuy (int vip, long prid = 0)
	{
		Debug.Log ("OnChargeDiamondBuy vip " + vip + " prid " + prid);
		LoadPlayerInfo (false);
	}

	public void OnBuyFinished ()
	{
		LoadPlayerInfo (false);
	}

	/// <summary>
	/// Like OnBuyFinished, refreshes the player through another cmd 102 request.
	/// </summary>
	public void OnPayComplteted ()
	{
		LoadPlayerInfo (false);
	}

	public void OnChargeDiamondFailed ()
	{
		// A failed charge only logs; the player is not reloaded.
		Debug.Log ("OnChargeDiamondFailed");
	}

	public void OnResponseLoaded ()
	{
		Debug.Log ("OnResponseLoaded");
	}

	public void SendLoadCityResource (bool sync)
	{
		Debug.Log ("SendLoadCityResource sync " + sync);
	}

	public void ResponseRegistEmailCallBack (int resultType, string code, string message)
	{
		Debug.Log ("ResponseRegistEmailCallBack " + resultType + " " + code + " " + message);
	}

	public void ResponseLoginDranenexCallBack (int resultType, string code, string message)
	{
		Debug.Log ("ResponseLoginDranenexCallBack " + resultType + " " + code + " " + message);
	}

	public void ResponseModifyPWDListener (int resultType, string code, string message)
	{
		Debug.Log ("ResponseModifyPWDListener " + resultType + " " + code + " " + message);
	}
}
