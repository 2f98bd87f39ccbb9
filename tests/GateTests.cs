// The game after the launch: GameMain and the channel gates signing the player in against the
// sign-in and gate/game servers' stand-in, each channel from its data variant.
using System.IO;
using UnityEngine;
using Xunit;
using static GameRun;

public class GateTests
{
    /// <summary>
    /// Reads the tip box's message label; it is called only after the box is shown.
    /// </summary>
    static string Tip() { return GameObject.Find("TipBoxMessage").GetComponent<UILabel>().text; }

    [Fact]
    public void TstoreSignsInANewAccountThenTheExistingOne()
    {
        // A fresh persistent folder gives a new phone and so a new account.
        GameRun first = new GameRun();
        Assert.True(first.Until(() => first.Logged("cmd 100 ") && !Shown("LevelLoadPanel")));
        // This first run must see the sign-in reply that begins with state -1.
        Assert.True(first.Logged("-> {\"state\":-1,"));
        string lid = (string)ScopeHolder.attr["req_auth_key"];
        // The PlayerPrefs key is built as "uid-" plus the auth key kept in ScopeHolder.attr, plus
        // ".FirstEnterSGame".
        Assert.Equal("1", PlayerPrefs.GetString("uid-" + lid + ".FirstEnterSGame"));
        // Quit saves PlayerPrefs, so the later run sees this run's saved state.
        first.Quit();

        // The same persistent path gives the same androidId in GameRun, so this is the same phone
        // signing in again.
        GameRun later = new GameRun(persistent: first.PersistentPath);
        Assert.True(later.Until(() => later.Logged("Player loaded: Commander") && !Shown("LevelLoadPanel")));
        Assert.True(later.Logged("resultType:1,code:,message:"));
        // The second run must not log cmd -1001, and its auth key must equal the first run's, so
        // the account is reused rather than made again.
        Assert.False(later.Logged("cmd -1001"));
        Assert.Equal(lid, (string)ScopeHolder.attr["req_auth_key"]);
    }

    [Fact]
    public void GateManagerSignsInThenLogsInToTheServerAndLoadsThePlayer()
    {
        // The data comes from the variant's folder under the repository.
        GameRun run = new GameRun(data: "variants/gatemanager");

        Assert.True(run.Until(() => run.Logged("Player loaded: Commander")));
        Assert.True(run.Logged("Server list: logging in to the one server"));
        // The uuid must end with "|ACC-WS-" followed by digits.
        Assert.Matches("\\|ACC-WS-\\d+$", AbstractGameDefine.AbstractGame.GetGameUuid());
    }

    [Fact]
    public void SamsungLogsInToTheServerAgainAfterCheckAccountFalse()
    {
        GameRun run = new GameRun(data: "variants/samsung");
        Assert.True(run.Until(() => run.Logged("Player loaded: Commander")));
        GateManager4Samsung gate = Object.FindObjectOfType<GateManager4Samsung>();

        // CheckAccount(false) followed by Init starts the login again; the second pass loads the
        // player a second time and sets account_id to -1, while the notice board is logged only
        // once.
        gate.CheckAccount(false);
        gate.Init();

        Assert.True(run.Until(() => run.Count("Player loaded: Commander") == 2));
        Assert.Equal(-1, ScopeHolder.attr["account_id"]);
        Assert.Equal(1, run.Count("Notice board"));
    }

    [Fact]
    public void PPSignsInTheUserItsSdkGives()
    {
        GameRun run = new GameRun(data: "variants/pp");
        Assert.True(run.Until(() => run.Logged("Channel Info: IOS_PP_IPHONE")));

        // Stands in for the SDK calling back into the Game clone with a user id, which cmd 105
        // then carries as its seid.
        Engine.UnitySendMessage("Game(Clone)", "LoginCallBack", "pp-4242");

        Assert.True(run.Until(() => run.Logged("cmd 100 ") && !Shown("LevelLoadPanel")));
        Assert.True(run.Logged("cmd 105 {\"seid\":\"pp-4242\""));
    }

    [Fact]
    public void PPTradesItsSdkTokenForAUserIdBeforeTheGate()
    {
        GameRun run = new GameRun(data: "variants/pp");
        Assert.True(run.Until(() => run.Logged("Channel Info: IOS_PP_IPHONE")));

        // The token sent here is traded for an id of the form ACC-PP-<digits>, which becomes the
        // seid of cmd 105.
        Engine.UnitySendMessage("Game(Clone)", "SendTokenToServer", "pp-token-7");

        Assert.True(run.Until(() => run.Logged("cmd 100 ") && !Shown("LevelLoadPanel")));
        Assert.Matches("cmd 105 \\{\"seid\":\"ACC-PP-\\d+\"", string.Join("\n", run.Lines()));
    }

    [Fact]
    public void PPQuitsWhenItsSdkGivesNoUser()
    {
        GameRun run = new GameRun(data: "variants/pp");
        Assert.True(run.Until(() => run.Logged("Channel Info: IOS_PP_IPHONE")));

        // An empty user from the SDK quits the app before any cmd 105 is sent.
        Engine.UnitySendMessage("Game(Clone)", "LoginCallBack", "");

        Assert.True(run.Until(() => Engine.HasQuit));
        Assert.False(run.Logged("cmd 105"));
    }

    [Fact]
    public void TheTwmaddGateOpensTheQuasaniaLoginAfterTheNotice()
    {
        GameRun run = new GameRun(data: "variants/twmadd");

        // The login finishes with a guest- id.
        Assert.True(run.Until(() => run.Logged("[QUASANIA] login done for guest-")));
        Assert.True(run.Logged("Channel Info: ANDROID_QUASANIA_GOOGLE"));
        // In this gate the game uuid stays "-1".
        Assert.Equal("-1", AbstractGameDefine.AbstractGame.GetGameUuid());
    }

    [Fact]
    public void TheTwmiosGateSignsInTheQuasaniaUserAndLoadsThePlayerOfAnExistingAccount()
    {
        GameRun first = new GameRun(data: "variants/twmios");
        Assert.True(first.Until(() => first.Logged("cmd 100 ")));
        // The first run signs in a guest, and the lid it gets is saved in quasaniaLogin.dat under
        // the persistent path.
        Assert.True(first.Logged("cmd 105 {\"seid\":\"guest-"));
        string lid = AbstractGameDefine.AbstractGame.GetGameUuid();
        Assert.StartsWith("lid-", lid);
        Assert.Contains("\"id\":\"" + lid + "\"", File.ReadAllText(first.PersistentPath + "/quasaniaLogin.dat"));
        first.Quit();

        GameRun run = new GameRun(data: "variants/twmios", persistent: first.PersistentPath);
        Assert.True(run.Until(() => run.Logged("Player loaded")));
        // The second run on the same saved files sends that same lid in cmd 100.
        Assert.True(run.Logged("cmd 100 {\"lid\":\"" + lid + "\""));
    }

    [Fact]
    public void I4IOSWaitsForThePlayerAfterTheNotice()
    {
        GameRun run = new GameRun(data: "variants/i4ios");

        // This gate stops after the notice; the uuid is set here by hand, and LoadPlayerInfo(true)
        // logs the loaded player at once, without any frames running.
        Assert.True(run.Until(() => run.Logged("Notice board: the notice is over")));
        Assert.True(run.Logged("Channel Info: IOS_I4_IPAD"));
        AbstractGameDefine.AbstractGame.SetGameUuid("i4-player");
        AbstractGameDefine.AbstractGame.LoadPlayerInfo(true);
        Assert.True(run.Logged("Player loaded: Commander"));
    }

    [Fact]
    public void AClosedGateShowsItsMessageAndOkAsksAgain()
    {
        // Servers is static and shared by every run, so the finally block reopens the gate, or
        // later tests would find it closed.
        GameRun.Servers.State.GateClosed = "The gate is closed for maintenance.";
        try
        {
            GameRun run = new GameRun();
            Assert.True(run.Until(() => Shown("TipBoxOk")));
            Assert.Equal("The gate is closed for maintenance.", Tip());
            // The gate is reopened before OK is clicked, so the retry goes through.
            GameRun.Servers.State.GateClosed = null;

            Assert.True(Program.Click("TipBoxOk"));

            Assert.True(run.Until(() => run.Logged("cmd 100 ")));
            // Two cmd 105 are logged: the refused one and the retry.
            Assert.Equal(2, run.Count("cmd 105 "));
        }
        finally
        {
            GameRun.Servers.State.GateClosed = null;
        }
    }

    [Fact]
    public void AnUnreachableGateShowsConnectFailureAndOkAsksAgain()
    {
        GameRun run = new GameRun(data: "variants/gate-down");
        Assert.True(run.Until(() => Shown("TipBoxOk")));
        // The message is the I18N text for net.syn.connectFailure.
        Assert.Equal(I18NManager.Instance.GetProp("net.syn.connectFailure"), Tip());

        Assert.True(Program.Click("TipBoxOk"));

        // Two POSTs to the variant's unreachable gate host are the first try and the retry after
        // OK.
        Assert.True(run.Until(() => run.Count("POST gate-down.example/") == 2));
    }

    [Fact]
    public void ARefusedAccountLoginShowsItsMessage()
    {
        GameRun run = new GameRun(data: "variants/test-uid");

        Assert.True(run.Until(() => Shown("TipBoxOk")));
        // The refusal comes from the account login, and cmd 102 is never sent after it.
        Assert.Equal("Unknown login id lid-0: sign in through the gate first.", Tip());
        Assert.False(run.Logged("cmd 102"));
    }

    [Fact]
    public void ARefusedSignInShowsItsMessage()
    {
        GameRun.Servers.State.SignInClosed = "The sign-in is closed for maintenance.";
        try
        {
            GameRun run = new GameRun();

            Assert.True(run.Until(() => Shown("TipBoxOk")));
            Assert.Equal("The sign-in is closed for maintenance.", Tip());
            // After a refused sign-in the run must not log cmd -1001.
            Assert.False(run.Logged("cmd -1001"));
        }
        finally
        {
            GameRun.Servers.State.SignInClosed = null;
        }
    }
}
