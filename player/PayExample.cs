// The --scene pay example: a button for each call that the game's shop and channel login screens
// (not here) would make on the payment and channel SDK objects of the scene. A click makes the
// call; the answers come back as the code logs them.
using System;
using UnityEngine;

/// <summary>
/// A click on each button runs one call; for the SDK plugins the click first sets that plugin's
/// callback, so the answer to that very click is what gets logged, and a later click replaces the
/// earlier callback.
/// </summary>
public class PayExample : MonoBehaviour
{
    void Button(string name, Action call)
    {
        // Setting onClick replaces any handler already there; the clicked GameObject the listener
        // hands over is ignored.
        UIEventListener.Get(UIFactory.AddButton(gameObject, name, name)).onClick = go => call();
    }

    /// <summary>
    /// Gives the first active object of that type, or null when the scene holds none.
    /// </summary>
    static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    /// <summary>
    /// The answer is joined as text, so a bool logs as True or False and null as nothing.
    /// </summary>
    static void Answer(string what, object answer) { Debug.Log("[example] " + what + ": " + answer); }

    void Start()
    {
        // Every object here is looked up once when Start runs, and the button lambdas keep those
        // references.
        WSPayMgr pay = Find<WSPayMgr>();
        Button("OrderGem", () => pay.SendWSPayOrder("10003", "1", 499, "gem_pack_1"));
        // The same order as OrderGem, but with an amount of 0.
        Button("OrderForNothing", () => pay.SendWSPayOrder("10003", "1", 0, "gem_pack_1"));
        // Static, so it needs no WSPayMgr found in the scene; the URL's query carries the order_id
        // and receipt.
        Button("NotifyUnknownOrder", () => WSPayMgr.SendWSPayNotify("http://payment.example:7799/order/notify?order_id=ORD-0&receipt=r1"));

        MIPayPanelManager panels = MIPayPanelManager.Instance;
        // Method groups are bound to the panel manager fetched once above.
        Button("ShowChooseWay", panels.ShowChooseWayPanel);
        Button("ShowCardPay", panels.ShowCardPayPanel);
        Button("HideChooseWay", panels.HideChooseWayPanel);
        Button("HideCardPay", panels.HideCardPayPanel);

        VIVOPlugin vivo = VIVOPlugin.Instance();
        Button("VivoLogin", () => { vivo.OnLoginRequestCallback = uid => Answer("VIVO login", uid); vivo.Login(); });
        Button("VivoPay", () => { vivo.OnPayCallBack = msg => Answer("VIVO pay", msg); vivo.Pay("ORD-1", "4.99", "Gems", "50 gems", "gem", "vivo-1", "sign"); });
        // The update answer is logged through its toJson form.
        Button("VivoUpdate", () => { vivo.OnUpdateBack = ret => Answer("VIVO update", ret.toJson()); vivo.UpdateVersion(); });
        Button("VivoAccount", vivo.AccountManage);
        // IsLogin is read when the logout callback runs, so it logs the state after the logout.
        Button("VivoLogout", () => { vivo.OnLogoutBack = () => Answer("VIVO logout", vivo.IsLogin()); vivo.Logout(); });

        DangLePlugin dangle = DangLePlugin.Instance();
        Button("DangLeLogin", () => { dangle.OnLoginRequestCallback = uid => Answer("DangLe login", uid); dangle.Login(); });
        Button("DangLePay", () => { dangle.OnPayCallBack = paid => Answer("DangLe pay", paid); dangle.Pay("ORD-2", "4.99", "50 gems"); });
        Button("DangLeAccount", dangle.Account);
        // Only the first callback value is logged; the message is dropped.
        Button("DangLeLogout", () => { dangle.OnLogoutBack = (done, msg) => Answer("DangLe logout", done); dangle.Logout(); });

        DuoKuPlugin duoku = DuoKuPlugin.Instance();
        Button("DuoKuLogin", () => { duoku.OnLoginRequestCallback = uid => Answer("DuoKu login", uid); duoku.Login(); });
        Button("DuoKuPay", () => { duoku.OnPayCallBack = data => Answer("DuoKu pay", data); duoku.Pay("ORD-3", "4.99", "10", "50 gems", "gem"); });
        Button("DuoKuUpdate", () => { duoku.OnUpdateBack = ret => Answer("DuoKu update", ret.toJson()); duoku.UpdateVersion(); });
        Button("DuoKuAccount", duoku.AccountManage);
        Button("DuoKuLogout", () => { duoku.OnLogoutBack = () => Answer("DuoKu logout", duoku.IsLogin()); duoku.Logout(); });

        WDJPlugin wdj = WDJPlugin.Instance();
        Button("WdjLogin", () => { wdj.OnLoginRequestCallback = uid => Answer("WDJ login", uid); wdj.Login(); });
        // The amount is "499" here, where the VIVO and DangLe calls pass "4.99".
        Button("WdjPay", () => { wdj.OnPayCallBack = paid => Answer("WDJ pay", paid); wdj.Pay("ORD-4", "499", "50 gems", "Gems"); });
        Button("WdjCreateRole", () => wdj.CreateRole("1", "Hero"));
        Button("WdjLogout", () => { wdj.OnLogoutBack = (done, msg) => Answer("WDJ logout", done); wdj.Logout(); });

        // The two names tell the plugin where to send its answer, the object PayExample and its
        // OnPhone method, so `send PayExample OnPhone <text>` on the player's input delivers it.
        Button("PhoneMac", () => RalvotraAndroidPlugin.GetMacAddress("PayExample", "OnPhone"));
        Button("PhoneSDCard", () => RalvotraAndroidPlugin.GetSDCardPath("PayExample", "OnPhone"));
        Button("PhoneBlacklist", () => RalvotraAndroidPlugin.CheckBlacklistProgress("PayExample", "OnPhone", "com.cheat.tool"));
        Button("PhoneToast", () => RalvotraAndroidPlugin.MakeAndroidToast("Saved", 2));
        Button("PhoneActivity", () => RalvotraAndroidPlugin.StartActivity("cn.ralvotra.plugin.WebActivity", "0", "url", "http://service.example/"));
    }

    /// <summary>
    /// Reached by name through a sent message, so it needs no public access.
    /// </summary>
    void OnPhone(string answer) { Answer("phone", answer); }
}
