// Payment, the pay-way chooser, the channel SDK bridges, attribution and ads, with the "pay"
// scene's objects, against the phone's, the SDKs' and the payment server's stand-ins.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameRun;

public class PayTests
{
    /// <summary>
    /// Unity returns an active object of type T from the loaded scenes, or null if there is none,
    /// so each test relies on the "pay" scene holding the manager it asks for.
    /// </summary>
    static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

    [Fact]
    public void AnOrderIsRegisteredTheStoreAnswersUnpaidAndThePaymentReportGivesItsStateToTheGame()
    {
        GameRun run = SignedIn("pay");

        // The store answers this order unpaid, so the failure callback is logged while the order
        // stays registered and unpaid on the server.
        Find<WSPayMgr>().SendWSPayOrder("10003", "1", 499, "gem_pack_1");

        Assert.True(run.Until(() => run.Logged("OnChargeDiamondFailed")));
        // The order id is read from the server state, taking the last key of Orders as the order
        // just registered.
        string order = GameRun.Servers.State.Orders.Keys.Last();
        Assert.True(run.Logged("purchase cancelled msg:"));
        Assert.Equal("gem_pack_1", GameRun.Servers.State.Orders[order].Item);
        // Counting "cmd 102 " lines before the payment report lets the later check demand exactly
        // one more such request after it.
        int players = run.Count("cmd 102 ");

        // The report carries the order id and a receipt as query parameters; SendWSPayNotify is
        // static and needs no scene object.
        WSPayMgr.SendWSPayNotify("http://payment.example:7799/order/notify?order_id=" + order + "&receipt=r1");

        // Once reported, the game logs the buy with vip 1 and prid 0, sends one more command 102,
        // and the server marks the order paid.
        Assert.True(run.Until(() => run.Logged("OnChargeDiamondBuy vip 1 prid 0")));
        Assert.True(run.Until(() => run.Count("cmd 102 ") == players + 1));
        Assert.True(GameRun.Servers.State.Orders[order].Paid);
    }

    [Fact]
    public void APaidPurchaseIsNotRefused()
    {
        GameRun run = SignedIn("pay");
        // AnswerPaidForTests is static, so the finally block clears it for the tests that expect
        // the unpaid answer.
        iabWrapper.AnswerPaidForTests = true;
        try
        {
            Find<WSPayMgr>().SendWSPayOrder("10003", "1", 499, "gem_pack_1");

            // With the paid answer the purchase info is logged and the failure path is never
            // taken.
            Assert.True(run.Until(() => run.Logged("purchaseinfo:")));
            Assert.False(run.Logged("OnChargeDiamondFailed"));
        }
        finally
        {
            iabWrapper.AnswerPaidForTests = false;
        }
    }

    [Fact]
    public void ARefusedOrderShowsItsMessage()
    {
        GameRun run = SignedIn("pay");

        // A price of 0 is refused: the refusal's text appears in the TipBox label and the failure
        // callback is still logged.
        Find<WSPayMgr>().SendWSPayOrder("10003", "1", 0, "gem_pack_1");

        Assert.True(run.Until(() => Shown("TipBoxOk")));
        Assert.Equal("The price must be above zero.", GameObject.Find("TipBoxMessage").GetComponent<UILabel>().text);
        Assert.True(run.Logged("OnChargeDiamondFailed"));
    }

    [Fact]
    public void ThePayWayChooserMovesItsPanelsAndListsAnItemAWay()
    {
        GameRun run = SignedIn("pay");
        // The StoreWay clone appearing under the table shows the chooser has built its items,
        // which the following lines inspect.
        Assert.True(run.Until(() => Shown("ChoosePayWay/table/StoreWay(Clone)")));
        MIPayPanelManager panels = MIPayPanelManager.Instance;
        // Every PayWayItemCtrl in the scene must sit directly under the chooser's table.
        Assert.All(UnityEngine.Object.FindObjectsOfType(typeof(PayWayItemCtrl)), item => Assert.Same(panels.choosePayWay.table.transform, ((PayWayItemCtrl)item).transform.parent));
        Transform choose = panels.choosePayWay.transform, card = panels.cardPayPanel.transform;

        // Panels move along x: showing the card panel puts it at 0 and the chooser at 1200, hiding
        // it swaps them back, and ShowChooseWayPanel gives that same layout; each tuple checks
        // both positions at once.
        panels.ShowCardPayPanel();
        Assert.Equal((0f, 1200f), (card.localPosition.x, choose.localPosition.x));
        panels.HideCardPayPanel();
        Assert.Equal((1200f, 0f), (card.localPosition.x, choose.localPosition.x));
        panels.ShowChooseWayPanel();
        Assert.Equal((1200f, 0f), (card.localPosition.x, choose.localPosition.x));
        // The click is handled on the next frame, so Engine.Frame runs before the position is
        // read; the back button moves the chooser to 1200.
        Assert.True(Program.Click("ChoosePayWay/backBtn"));
        Engine.Frame();
        Assert.Equal(1200f, choose.localPosition.x);

        // Items are read in the table's child order, so the values 0 and 1 also check that order.
        PayWayItemCtrl[] items = panels.choosePayWay.table.children.Select(t => t.GetComponent<PayWayItemCtrl>()).ToArray();
        Assert.Equal(new[] { 0, 1 }, items.Select(i => i.payWayType));
        // The title is compared with the I18NManager text for its key, so the check holds whatever
        // language is loaded.
        Assert.Equal(I18NManager.Instance.GetProp("pay.choose.pay.way.title"), GameObject.Find("ChoosePayWay/title").GetComponent<UILabel>().text);
        // Pressing a card type's select button logs its toggle, checked after one frame.
        Assert.True(Program.Click("CardTypeItem/selectBtn"));
        Engine.Frame();
        Assert.True(run.Logged("select btn press:uiToggle_num:uiToggle"));
    }

    [Fact]
    public void VivoLogsInPaysUnpaidUpdatesAndLogsOut()
    {
        // Each plugin test sets its callbacks before calling the plugin, because the answers come
        // later, on the frames run.Until drives.
        GameRun run = SignedIn("pay");
        VIVOPlugin vivo = VIVOPlugin.Instance();
        string uid = null, paid = null;
        System.Collections.Generic.Dictionary<string, string> update = null;
        vivo.OnLoginRequestCallback = u => uid = u;
        vivo.OnPayCallBack = m => paid = m;
        vivo.OnUpdateBack = r => update = r;

        vivo.Login();
        Assert.True(run.Until(() => uid != null));
        // Payment is answered unpaid, and the callback gets the localized cancel text, compared
        // further down through I18NManager.
        vivo.Pay("ORD-1", "4.99", "Gems", "50 gems", "gem", "vivo-1", "sign");
        Assert.True(run.Until(() => paid != null));
        vivo.UpdateVersion();
        Assert.True(run.Until(() => update != null));
        // Logout is checked through IsLogin turning false, as no logout callback is set here.
        vivo.Logout();
        Assert.True(run.Until(() => !vivo.IsLogin()));

        Assert.Equal("sdk-10001", uid);
        Assert.Equal(I18NManager.Instance.GetProp("dranenex.shezhou.cancel"), paid);
        Assert.Equal("0", update["type"]);
    }

    [Fact]
    public void DangLeLogsInPaysUnpaidAndLogsOut()
    {
        GameRun run = SignedIn("pay");
        DangLePlugin dangle = DangLePlugin.Instance();
        string uid = null;
        bool? paid = null, loggedOut = null;
        dangle.OnLoginRequestCallback = u => uid = u;
        dangle.OnPayCallBack = p => paid = p;
        dangle.OnLogoutBack = (done, msg) => loggedOut = done;

        dangle.Login();
        Assert.True(run.Until(() => uid != null));
        // This plugin reports payment as a bool, false when unpaid, and its logout callback passes
        // a done flag with a message.
        dangle.Pay("ORD-2", "4.99", "50 gems");
        Assert.True(run.Until(() => paid != null));
        dangle.Logout();
        Assert.True(run.Until(() => loggedOut != null));

        Assert.Equal("sdk-10001", uid);
        Assert.False(paid);
        Assert.True(loggedOut);
        Assert.False(dangle.IsLogin());
    }

    [Fact]
    public void DuoKuLogsInUpdatesAndLogsOut()
    {
        GameRun run = SignedIn("pay");
        DuoKuPlugin duoku = DuoKuPlugin.Instance();
        string uid = null;
        bool loggedOut = false;
        System.Collections.Generic.Dictionary<string, string> update = null;
        duoku.OnLoginRequestCallback = u => uid = u;
        duoku.OnUpdateBack = r => update = r;
        duoku.OnLogoutBack = () => loggedOut = true;

        duoku.Login();
        Assert.True(run.Until(() => uid != null));
        // The update answer carries "error_code" "0", and logout is signalled by a callback with
        // no arguments.
        duoku.UpdateVersion();
        Assert.True(run.Until(() => update != null));
        duoku.Logout();
        Assert.True(run.Until(() => loggedOut));

        Assert.Equal("sdk-10001", uid);
        Assert.Equal("0", update["error_code"]);
        Assert.False(duoku.IsLogin());
    }

    [Fact]
    public void WdjLogsInPaysUnpaidAndLogsOut()
    {
        GameRun run = SignedIn("pay");
        WDJPlugin wdj = WDJPlugin.Instance();
        string uid = null;
        bool? paid = null, loggedOut = null;
        wdj.OnLoginRequestCallback = u => uid = u;
        wdj.OnPayCallBack = p => paid = p;
        wdj.OnLogoutBack = (done, msg) => loggedOut = done;

        wdj.Login();
        Assert.True(run.Until(() => uid != null));
        // The price goes in as "499" here, where the other plugins get "4.99".
        wdj.Pay("ORD-4", "499", "50 gems", "Gems");
        Assert.True(run.Until(() => paid != null));
        wdj.Logout();
        Assert.True(run.Until(() => loggedOut != null));

        Assert.Equal("sdk-10001", uid);
        Assert.False(paid);
        Assert.True(loggedOut);
    }

    [Fact]
    public void ThePhonesPluginAnswersItsCalls()
    {
        GameRun run = SignedIn("pay");

        // Each call names a receiver object and method for its answer; the three answers come
        // asynchronously, each logged as one "[example] phone:" line, so the wait counts to 3.
        RalvotraAndroidPlugin.GetMacAddress("PayExample", "OnPhone");
        RalvotraAndroidPlugin.GetSDCardPath("PayExample", "OnPhone");
        RalvotraAndroidPlugin.CheckBlacklistProgress("PayExample", "OnPhone", "com.cheat.tool");

        Assert.True(run.Until(() => run.Count("[example] phone:") == 3));
        Assert.True(run.Logged("[example] phone: {\"macAddress\":\"02:00:00:4a:7c:19\"}"));
        // The reported SD card path lies under the run's persistent path, and a blacklist check of
        // one package answers an empty JSON array.
        Assert.True(run.Logged("[example] phone: {\"sdCard\":\"" + run.PersistentPath + "/sdcard\"}"));
        Assert.True(run.Logged("[example] phone: []"));
        Assert.NotNull(RalvotraAndroidPlugin.InvokeClazzStaticMethod("cn.ralvotra.plugin.RalvotraPlugin", "instance"));
    }

    [Fact]
    public void AdjustStartsInItsEnvironmentAndForwardsTheGamesEvents()
    {
        GameRun run = SignedIn("pay");
        // Start-up logs an organic attribution and a start in Sandbox, the environment read from
        // Config/Adjust.txt, as the next test shows by rewriting that file.
        Assert.True(run.Until(() => run.Logged("AdjustAttributionorganic0/Organic")));
        Assert.True(run.Logged("[Adjust] started: app YOUR_ADJUST_APP_TOKEN, Sandbox"));

        ((GameMain)AbstractGameDefine.AbstractGame).RequestAdjustAction("evt_buy:4.99");
        ((GameMain)AbstractGameDefine.AbstractGame).RequestAdjustAction("evt_open");
        ((GameMain)AbstractGameDefine.AbstractGame).RequestAdjustAction("evt_bad:abc");

        // These are checked without waiting, so the events are logged during RequestAdjustAction
        // itself.
        Assert.True(run.Logged("[Adjust] event evt_buy revenue 4.99 USD"));
        Assert.True(run.Logged("[Adjust] event evt_open"));
        Assert.False(run.Logged("[Adjust] event evt_open revenue"));
        Assert.True(run.Logged("[Adjust] event evt_bad"));
        Assert.False(run.Logged("[Adjust] event evt_bad revenue"));
    }

    [Fact]
    public void AdjustGoesToProductionForAnUnknownEnvironmentAndNowhereWithout()
    {
        // The action rewrites files in the assets folder before the game starts; an unrecognised
        // AdjustEnvironment value, here "Sandbox2", falls back to Production.
        GameRun run = SignedIn("pay", assets => File.WriteAllText(assets + "/Config/Adjust.txt", "AdjustEnvironment=Sandbox2\n"));
        Assert.True(run.Until(() => run.Logged("[Adjust] started")));
        Assert.True(run.Logged("[Adjust] started: app YOUR_ADJUST_APP_TOKEN, Production"));

        // A file without the AdjustEnvironment key logs the literal message and the SDK never
        // starts.
        run = SignedIn("pay", assets => File.WriteAllText(assets + "/Config/Adjust.txt", "Environment=Sandbox\n"));
        Assert.True(run.Until(() => run.Logged("没有配置Adjust环境")));
        Assert.False(run.Logged("[Adjust] started"));
    }

    [Fact]
    public void AdLatteSendsItsLaunchNoticeOnceTheMacIsKnownAndReadsTheReply()
    {
        GameRun run = SignedIn("pay");
        // The launch notice fails in this run, so its error log shows it was sent; a count of 1
        // shows it went out only once, with the MAC's colons URL-encoded as %3A.
        Assert.True(run.Until(() => run.Logged("CallAdLatte error:")));
        Assert.Equal(1, run.Count("CallAdLatte url: https://kr.adlatte.com/ad_mobile/ex_service/appexec_encrypt.php?device_id=02%3A00%3A00%3A4a%3A7c%3A19&scheme=sg"));

        // The reply is handed straight to OnHttpResponse with link key -990, and the XML's
        // RESULT_CODE and RESULT_MESSAGE values are logged.
        Find<AdLatteManager>().OnHttpResponse(-990, "<RESULT><RESULT_CODE>1</RESULT_CODE><RESULT_MESSAGE>registered</RESULT_MESSAGE></RESULT>");

        Assert.True(run.Logged("RESULT_CODE:1"));
        Assert.True(run.Logged("RESULT_MESSAGE:registered"));
    }
}
