// The account operations of WSAccMgr and the account screens, against the sign-in stand-in, after
// the T store sign-in, with the "accounts" scene (the city's account panel and screens).
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static GameRun;

public class AccountTests
{
    /// <summary>
    /// Looked up on each use, not cached, so a test that signs in again still reaches whatever
    /// manager the scene holds at that moment.
    /// </summary>
    static WSAccMgr AccMgr { get { return UnityEngine.Object.FindObjectOfType<WSAccMgr>(); } }

    static WSAccountPanel CityPanel { get { return GameObject.Find("CityAccountPanel").GetComponent<WSAccountPanel>(); } }

    static string NewEmail() { return "u" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@mail.test"; }

    static string Text(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }

    static void Fill(string screen, params string[] fieldsAndTexts)
    {
        for (int i = 0; i < fieldsAndTexts.Length; i += 2) Assert.True(Program.Type(screen + "/" + fieldsAndTexts[i], fieldsAndTexts[i + 1]));
    }

    /// <summary>
    /// Waits until the control shows, clicks it, then steps one frame so that what the click starts
    /// has run before the test reads the screen.
    /// </summary>
    static void Click(GameRun run, string name)
    {
        Assert.True(run.Until(() => Shown(name)));
        Assert.True(Program.Click(name));
        Engine.Frame();
    }

    /// <summary>
    /// Registers through the manager itself, with no screen and no callback, and waits for nothing:
    /// the server's success line must already be logged when the call returns. The e-mail is
    /// returned so a test can sign in with it and "secret1".
    /// </summary>
    static string Register(GameRun run)
    {
        string email = NewEmail();
        AccMgr.Register(email, "secret1", null);
        Assert.True(run.Logged("[servers]   -> {\"resultType\":\"1\",\"dranenexId\""));
        return email;
    }

    [Fact]
    public void TheLoginScreenTipsABadEntryBeforeAnyRequest()
    {
        // SignedIn and Shown come from GameRun through the using static directive.
        GameRun run = SignedIn("accounts");
        CityPanel.OpenLogin(true);
        // Counted before the bad entries, so the equality at the end shows that neither entry sent
        // a request.
        int requests = run.Count("[servers] POST sso.example");

        Fill("CityAccountPanel/LoginUI", "email", "not-an-email", "password", "secret1");
        Click(run, "CityAccountPanel/LoginUI/btnLogin");
        Assert.Equal(I18NManager.Instance.GetProp("dranenex.acc.email.invalid"), Text("TipBoxMessage"));

        // A valid address with a five-letter password now trips the password check instead.
        Fill("CityAccountPanel/LoginUI", "email", "u1@mail.test", "password", "short");
        Click(run, "CityAccountPanel/LoginUI/btnLogin");
        Assert.Equal(I18NManager.Instance.GetProp("dranenex.acc.password.invalid"), Text("TipBoxMessage"));
        Assert.Equal(requests, run.Count("[servers] POST sso.example"));
    }

    [Fact]
    public void AnEmailLoginWithAWrongPasswordShowsTheMessageAndTheRightOneSignsIn()
    {
        GameRun run = SignedIn("accounts");
        string email = Register(run);
        CityPanel.OpenLoginWithCheck(true);
        Assert.True(run.Until(() => Shown("CityAccountPanel/LoginUI")));

        Fill("CityAccountPanel/LoginUI", "email", email, "password", "wrong99");
        Click(run, "CityAccountPanel/LoginUI/btnLogin");
        // The wrong password gets the server's message, and the password field is emptied for the
        // next try.
        Assert.Equal("Wrong e-mail or password.", Text("TipBoxMessage"));
        Assert.Equal("", Text("CityAccountPanel/LoginUI/password"));

        CityPanel.OpenLoginWithCheck(true);
        Fill("CityAccountPanel/LoginUI", "email", email, "password", "secret1");
        Click(run, "CityAccountPanel/LoginUI/btnLogin");
        Assert.True(run.Until(() => !Shown("CityAccountPanel/LoginUI")));
        // Signing in stores the e-mail on the user and the password in PlayerPrefs.
        Assert.Equal(email, AccMgr.dranenexUser._dranenex_wsmail);
        Assert.Equal("secret1", PlayerPrefs.GetString("dranenex_wsPassword"));
        // The scene load that follows signs in again, with the saved e-mail, to the player.
        Assert.True(run.Until(() => run.Logged("Player loaded")));
        Assert.True(run.Logged("[engine] load level 1"));
    }

    [Fact]
    public void ASavedEmailLoginWithAnExpiredTicketReopensTheLogin()
    {
        GameRun run = SignedIn("accounts");
        string email = Register(run);

        // A ticket the server doesn't know, so CheckTicket gets the expired answer.
        AccMgr.dranenexUser._loginTicket = "LT-long-gone";

        AccMgr.CheckTicket(3, email, "secret1", true);

        // Expired, the ticket sends the player back to the login screen with no tip box, and the
        // saved password is cleared.
        Assert.True(run.Logged("ticket.expired"));
        Assert.True(Shown("CityAccountPanel/LoginUI"));
        Assert.False(Shown("TipBoxOk"));
        Assert.Equal("", AccMgr.dranenexUser._dranenex_wsPassword);
    }

    [Fact]
    public void RegisteringFromTheAccountInfoBindsTheGuestAndATakenEmailIsRefused()
    {
        GameRun run = SignedIn("accounts");
        // Before any registration the guest's info screen offers Register, and that button leads
        // to the register screen.
        UnityEngine.Object.FindObjectOfType<WSAccInfoUI>().Init();
        Assert.Equal("Register", Text("AccInfoUI/btnModify"));
        Click(run, "AccInfoUI/btnModify");
        string email = NewEmail();

        // A retype that differs is refused with a tip before any request goes out.
        Fill("CityAccountPanel/RegisterUI", "email", email, "password", "secret1", "retypePassword", "secret2");
        Click(run, "CityAccountPanel/RegisterUI/btnRegister");
        Assert.Equal(I18NManager.Instance.GetProp("dranenex.acc.password.retype.invalid"), Text("TipBoxMessage"));
        Fill("CityAccountPanel/RegisterUI", "retypePassword", "secret1");
        Click(run, "CityAccountPanel/RegisterUI/btnRegister");
        Assert.True(run.Until(() => Text("TipBoxMessage") == I18NManager.Instance.GetProp("dranenex.acc.register.ok")));
        // The password goes in the request's body, not in its url.
        Assert.Contains(run.Lines(), l => l.StartsWith("[servers] POST sso.example/sso/service/registerAccount") && !l.Contains("password"));
        Click(run, "TipBoxOk");
        // Once the tip is dismissed, the info screen names the new e-mail and the same button now
        // changes the password, so the guest was bound to that e-mail.
        Assert.Equal("Account: " + email, Text("AccInfoUI/accInfo"));
        Assert.Equal("Change password", Text("AccInfoUI/btnModify"));

        // Registering the same e-mail a second time gets the server's refusal.
        CityPanel.OpenRegister();
        Fill("CityAccountPanel/RegisterUI", "email", email, "password", "secret1", "retypePassword", "secret1");
        Click(run, "CityAccountPanel/RegisterUI/btnRegister");
        Assert.True(run.Until(() => Text("TipBoxMessage") == "This e-mail is already registered."));
    }

    [Fact]
    public void ChangingThePasswordNeedsTheOldOne()
    {
        GameRun run = SignedIn("accounts");
        string email = Register(run);
        // The e-mail is set on the user and the account marked bound by hand before Init; the
        // password screen then shows that e-mail.
        AccMgr.dranenexUser._dranenex_wsmail = email;
        AccMgr.dranenexUser._dranenex_isbind = 1;
        UnityEngine.Object.FindObjectOfType<WSAccInfoUI>().Init();
        Click(run, "AccInfoUI/btnModify");
        Assert.Equal(email, Text("CityAccountPanel/ModifyPwdUI/email"));

        Fill("CityAccountPanel/ModifyPwdUI", "oldPassword", "wrong99", "newPassword", "secret2", "retypePassword", "secret2");
        Click(run, "CityAccountPanel/ModifyPwdUI/btnModify");
        // A wrong old password is refused with the server's message; with the right one the change
        // succeeds, and the screen closes after OK.
        Assert.Equal("The old password is wrong.", Text("TipBoxMessage"));
        Fill("CityAccountPanel/ModifyPwdUI", "oldPassword", "secret1");
        Click(run, "CityAccountPanel/ModifyPwdUI/btnModify");
        Assert.Equal(I18NManager.Instance.GetProp("dranenex.acc.modifPwd.ok"), Text("TipBoxMessage"));
        Click(run, "TipBoxOk");

        Assert.False(Shown("CityAccountPanel/ModifyPwdUI"));
        Assert.Equal("secret2", GameRun.Servers.State.SsoAccounts[AccMgr.dranenexUser._dranenex_id].Password);
    }

    [Fact]
    public void SwitchingToAnotherAccountAsksTheGameToBindItsEmail()
    {
        GameRun run = SignedIn("accounts");
        string other = Register(run);
        // Marked bound before Init, as in the password test, before the switch button is clicked.
        AccMgr.dranenexUser._dranenex_isbind = 1;
        UnityEngine.Object.FindObjectOfType<WSAccInfoUI>().Init();
        Click(run, "AccInfoUI/btnSwitch");
        Assert.True(run.Until(() => Shown("CityAccountPanel/SwitchAccUI")));

        Fill("CityAccountPanel/SwitchAccUI", "email", other, "password", "secret1");
        // The auth key is read before the click, and the bind is then looked up on the server
        // under that key.
        string lid = (string)ScopeHolder.attr["req_auth_key"];
        Click(run, "CityAccountPanel/SwitchAccUI/btnLogin");

        // The game sends command 3301 with the other account's e-mail and type 1, and the server
        // answers state 1.
        Assert.True(run.Until(() => run.Logged("cmd 3301 {\"email\":\"" + other + "\",\"type\":1} -> {\"state\":1}")));
        Assert.False(Shown("CityAccountPanel/SwitchAccUI"));
        Assert.Equal(other, GameRun.Servers.State.BoundEmails[lid]);
        // The scene load that follows signs the switched account in, to its player.
        Assert.True(run.Until(() => run.Logged("Player loaded")));
    }

    [Fact]
    public void TheTempAccountTipOpensTheRegisterScreen()
    {
        GameRun run = SignedIn("accounts");
        // One frame lets the tip screen fill its labels before they are read.
        CityPanel.OpenTempAccTip();
        Engine.Frame();
        Assert.Equal(I18NManager.Instance.GetProp("Login.des1"), Text("CityAccountPanel/TempAccTipUI/lblDes1"));

        Click(run, "CityAccountPanel/TempAccTipUI/btnRegister");

        Assert.False(Shown("CityAccountPanel/TempAccTipUI"));
        Assert.True(Shown("CityAccountPanel/RegisterUI"));
    }

    [Fact]
    public void AnAccountOtherThanThePhonesOwnCanLogOutThroughTheConfirmBox()
    {
        GameRun run = SignedIn("accounts");
        // An id file on the phone's storage naming another id, 99999, so the signed-in account is
        // not the phone's own and the info screen offers Log out.
        Directory.CreateDirectory(run.PersistentPath + "/sdcard/.dranenex");
        File.WriteAllText(run.PersistentPath + "/sdcard/.dranenex/" + WSAccMgr.androidFileName, "{\"wistone_id\":1,\"dranenex_id\":\"99999\",\"dranenex_wsmail\":\"\"}");
        UnityEngine.Object.FindObjectOfType<WSAccInfoUI>().Init();
        Assert.Equal("Log out", Text("AccInfoUI/btnLoginOut"));

        Click(run, "AccInfoUI/btnLoginOut");
        Assert.Equal(I18NManager.Instance.GetProp("account.logout"), Text("ConfirmBoxMessage"));
        // The second button of the confirm box is the one that logs out.
        Click(run, "ConfirmBoxBtn2");

        // The user is dropped, its id leaves PlayerPrefs, and the box closes.
        Assert.Null(AccMgr.dranenexUser);
        Assert.False(PlayerPrefs.HasKey("dranenex_id"));
        Assert.False(Shown("ConfirmBoxBtn2"));
        // The sign-in runs again from scratch.
        Assert.True(run.Until(() => run.Count("cmd 105 ") == 2 && !Shown("LevelLoadPanel")));
        // Init runs again on the new sign-in, which the test only needs to finish without
        // throwing.
        UnityEngine.Object.FindObjectOfType<WSAccInfoUI>().Init();
    }

    [Fact]
    public void TheUserIsKeptInPlayerPrefsTheIdFileAndLoginInfo()
    {
        GameRun first = SignedIn("accounts");
        // After sign-in, the id and a ticket starting with "TGT-" are in PlayerPrefs, and the id
        // file is on the storage.
        string id = PlayerPrefs.GetString("dranenex_id"), tgt = PlayerPrefs.GetString("dranenex_WTGT");
        Assert.Equal(AccMgr.dranenexUser._dranenex_id, id);
        Assert.StartsWith("TGT-", tgt);
        Assert.True(File.Exists(first.PersistentPath + "/sdcard/.dranenex/" + WSAccMgr.androidFileName));
        // A new, separate persistent folder that holds only loginInfo.dat, with the id and ticket
        // and an empty password and prompt data.
        string saved = GameRun.Temp();
        File.WriteAllText(saved + "/loginInfo.dat", "{\"dranenex_id\":\"" + id + "\",\"dranenex_WTGT\":\"" + tgt + "\",\"dranenex_wsPassword\":\"\",\"dranenex_promptData\":\"\"}");

        GameRun run = new GameRun(persistent: saved);

        // That file alone signs in: command 100 is sent, the result is 1 with no code or message,
        // command -1001 is never seen, and the same id comes back.
        Assert.True(run.Until(() => run.Logged("cmd 100 ")));
        Assert.True(run.Logged("resultType:1,code:,message:"));
        Assert.False(run.Logged("cmd -1001"));
        Assert.Equal(id, AccMgr.dranenexUser._dranenex_id);
    }

    [Fact]
    public void ARegisteredAccountSignedInWithItsSavedTicketAfterARestartIsBound()
    {
        GameRun first = SignedIn("accounts");
        string email = Register(first);
        // Quitting lets the first run write its state into its persistent folder, which the second
        // run starts from.
        first.Quit();

        GameRun run = new GameRun(persistent: first.PersistentPath);
        // The second run signs in with what the first one saved, and the e-mail registered there
        // shows on the info screen.
        Assert.True(run.Until(() => run.Logged("cmd 100 ") && !Shown("LevelLoadPanel")));
        // The accounts scene is added again to the new run before its info screen is read.
        StartupScene.Add("accounts");
        UnityEngine.Object.FindObjectOfType<WSAccInfoUI>().Init();
        Assert.Equal("Account: " + email, Text("AccInfoUI/accInfo"));
    }

    [Fact]
    public void BindingASocialAccountAnswersWithTheDranenexIdInTheClear()
    {
        GameRun run = SignedIn("accounts");
        string id = AccMgr.dranenexUser._dranenex_id;
        int result = 0;
        // The result is checked right after BindAccount with no wait, so the callback must run
        // within that call.
        AccMgr.OnBindAccount = (r, code, message) => result = r;
        AccMgr.dranenexUser.sp_type = "2";
        AccMgr.dranenexUser.sp_userId = "fb-1001";
        AccMgr.dranenexUser.sp_username = "Hero";
        AccMgr.dranenexUser.sp_email = "hero@mail.test";

        // Binds the social user set above to the current account.
        AccMgr.BindAccount(true);

        Assert.Equal(1, result);
        // The id is unchanged, and the server keeps the social user under that id.
        Assert.Equal(id, AccMgr.dranenexUser._dranenex_id);
        Assert.Equal("hero@mail.test", AccMgr.dranenexUser.sp_email);
        Assert.Equal("fb-1001", GameRun.Servers.State.SsoAccounts[id].SpUsers[0]["spUserId"].ToString());
    }

    [Fact]
    public void ForgetPasswordOpensTheResetPage()
    {
        GameRun run = SignedIn("accounts");
        CityPanel.OpenLogin(false);

        Click(run, "CityAccountPanel/LoginUI/btnForgetPwd");

        // The page's url carries the locale, source, version and area as query parameters.
        Assert.True(run.Logged("[app] open url http://sso.example/sso/pwd/forgetPwd?locale=en&source=sanguo_add_ko&version=1.0.2&source_area=North_America"));
    }

    [Fact]
    public void ThePanelsLogoutForgetsTheUserAndDismissHidesIt()
    {
        SignedIn("accounts");

        // The panel's own Logout drops the user and removes the ticket from PlayerPrefs; Dismiss
        // then hides the panel.
        CityPanel.Logout();
        Assert.Null(AccMgr.dranenexUser);
        Assert.False(PlayerPrefs.HasKey("dranenex_WTGT"));
        CityPanel.Dismiss();
        Assert.False(Shown("CityAccountPanel"));
    }

    [Fact]
    public void TheHuaWeiPanelSignsInWithAnEmail()
    {
        // The HuaWei variant's data; the scene is added only once the sd card path is set, and the
        // test then waits for sign-in with login type 2.
        GameRun run = new GameRun(data: "variants/huawei");
        Assert.True(run.Until(() => ScopeHolder.attr.ContainsKey("android_sdcard_path")));
        Assert.True(StartupScene.Add("huawei"));
        Assert.True(run.Until(() => run.Logged("Login() - login_type<2>")));
        // Registered while the HuaWei sign-in stands.
        string email = Register(run);
        WSForHuaWeiPannel panel = UnityEngine.Object.FindObjectOfType<WSForHuaWeiPannel>();
        panel.OpenLoginWithCheck(true);
        Assert.True(run.Until(() => Shown("HuaWeiPanel/LoginUI")));
        // Back on the login screen hands sign-in to the HuaWei SDK, which shows up as a logged SDK
        // call.
        Click(run, "HuaWeiPanel/LoginUI/btnBack");
        Assert.True(run.Logged("[sdk] login {\"gameObject\":\"AndroidHuaWeiPlugin\"}"));

        // Signing in with the e-mail then sets the HuaWei flag, stores the e-mail on the user and
        // writes the id file.
        Fill("HuaWeiPanel/LoginUI", "email", email, "password", "secret1");
        Click(run, "HuaWeiPanel/LoginUI/btnLogin");

        Assert.True(run.Until(() => WSForHuaWei.isOpenHuaWei));
        Assert.Equal(email, AccMgr.dranenexUser._dranenex_wsmail);
        Assert.True(File.Exists(run.PersistentPath + "/sdcard/.dranenex/" + WSAccMgr.androidFileName));
    }

    [Fact]
    public void TheUserAgreementIsShownOnceSignedIn()
    {
        // Not signed in yet: the agreement is asked for as soon as the channel info is logged,
        // which is before command 100.
        GameRun run = new GameRun();
        StartupScene.Add("accounts");
        UserAgreementPanelCtrl agreement = UnityEngine.Object.FindObjectOfType<UserAgreementPanelCtrl>();
        agreement.Init();
        Assert.True(run.Until(() => run.Logged("Channel Info")));
        agreement.SendRequestText();
        Assert.True(run.Until(() => Shown("TipBoxOk")));
        // Before sign-in the request is refused with a tip.
        Assert.Equal("Sign in to read the user agreement.", Text("TipBoxMessage"));

        // Once command 100 is seen, the same request shows the agreement's title and lines, and
        // the close button hides it.
        Assert.True(run.Until(() => run.Logged("cmd 100 ")));
        agreement.SendRequestText();

        Assert.True(run.Until(() => Text("UserAgreementPanel/title") == "User agreement"));
        Assert.Equal("2. Keep your account to yourself.", Text("UserAgreementPanel/table/AgreementContent(Clone)/Line1"));
        Click(run, "UserAgreementPanel/closeBtn");
        Assert.False(Shown("UserAgreementPanel"));
    }

    [Fact]
    public void TheCityItemsCaptionTheirButtonsAndTheQuasaniaOnesRegisterOrLogOut()
    {
        GameRun run = SignedIn("accounts");
        // The 91 item only captions its button.
        UnityEngine.Object.FindObjectOfType<CityInfo91ItemCtrl>().Init();
        Assert.Equal("Account center", Text("CityInfo91Item/center91Btn"));
        UnityEngine.Object.FindObjectOfType<CityInfoQUASANIAItemCtrl>().Init();

        // The first click on btn1 registers, as the log shows, and leaves btn1 reading Register.
        Click(run, "CityInfoQUASANIAItem/btn1");
        Assert.Equal("Register", Text("CityInfoQUASANIAItem/btn1"));
        Assert.True(run.Logged("[QUASANIA] registered: True"));

        // Registered, the account is bound: the buttons switch and log out.
        Click(run, "CityInfoQUASANIAItem/btn1");
        Assert.Equal("Switch account", Text("CityInfoQUASANIAItem/btn1"));
        // btn2 logs out through the confirm box, and the log then shows both the logout and a
        // switched account.
        Click(run, "CityInfoQUASANIAItem/btn2");
        Assert.Equal("Log out", Text("CityInfoQUASANIAItem/btn2"));
        Click(run, "ConfirmBoxBtn2");
        Assert.True(run.Logged("[QUASANIA] logout"));
        Assert.True(run.Logged("[QUASANIA] switched account: True"));
    }

    [Fact]
    public void GateKeepConfigTellsASwitchedAccountByItsUid()
    {
        new GameRun(startup: false);

        // A saved account query without a uid doesn't count as a switch; one with uid=42 does.
        GateKeepConfig.Instance.SaveAccount("name=Hero");
        Assert.False(GateKeepConfig.Instance.IsSwitchAccount());
        GateKeepConfig.Instance.SaveAccount("uid=42&name=Hero");
        Assert.True(GateKeepConfig.Instance.IsSwitchAccount());
    }
}
