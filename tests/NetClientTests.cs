// The game's net layer against the game servers' stand-in.
using System.Net;
using System.Net.Sockets;
using UJNet;
using UJNet.Data;
using Xunit;

public class NetClientTests
{
    /// <summary>
    /// Builds the request body for the first and third tests: the given string under "seid" and the
    /// object from CommonUtil.GetClientInfo under "clinfo".
    /// </summary>
    static UJObject Seid(string seid)
    {
        UJObject data = UJObject.NewInstance();
        data.PutUtfString("seid", seid);
        data.PutUJObject("clinfo", CommonUtil.GetClientInfo());
        return data;
    }

    [Fact]
    public void ASyncRequestIsAnsweredBeforeTheCallReturns()
    {
        // Only the constructor's side effects are used; the client is then reached through
        // UJNetManager.Instance.Client.
        new GameRun(startup: false);
        NetClient client = UJNetManager.Instance.Client;
        UJObject answer = null;
        client.AddResponseListener((cmd, param) => answer = param);

        // With the fourth argument true the listener has already run when SendRequest returns, so
        // the assertions follow with no wait; -105 is the link key.
        client.SendRequest("http://gate.example/", 105, Seid("ACC-WS-77"), true, -105);

        Assert.NotNull(answer);
        Assert.Equal(1, answer.GetInt("state"));
        Assert.StartsWith("lid-", answer.GetUtfString("lid"));
        Assert.Equal("http://game.example/", answer.GetUtfString("rdurl"));
    }

    [Fact]
    public void AnAsyncRequestIsAnsweredOnTheMainThreadToTheScopesServer()
    {
        GameRun run = new GameRun(startup: false);
        NetClient client = UJNetManager.Instance.Client;
        int answeredCmd = 0;
        UJObject answer = null;
        client.AddResponseListener((cmd, param) => { answeredCmd = cmd; answer = param; });
        // A null URL sends the request to ScopeHolder.attr["http_svr_url"], so that entry must be
        // set before SendRequest.
        ScopeHolder.attr["http_svr_url"] = "http://game.example/";
        UJObject login = UJObject.NewInstance();
        login.PutUtfString("lid", "lid-unknown");

        client.SendRequest(null, 100, login, false, -100);

        // With false the call returns before any answer, and run.Until keeps the game running
        // until the listener fires; the unknown lid is answered with state -2.
        Assert.Null(answer);
        Assert.True(run.Until(() => answer != null));
        Assert.Equal(100, answeredCmd);
        Assert.Equal(-2, answer.GetInt("state"));
        Assert.StartsWith("Unknown login id", answer.GetUtfString("msg"));
    }

    [Fact]
    public void ARefusedConnectionReachesTheErrorListenerWithTheRequestsLinkKey()
    {
        new GameRun(startup: false);
        NetClient client = UJNetManager.Instance.Client;
        System.Exception error = null;
        int key = 0;
        client.AddHttpErrorListener((ex, lk) => { error = ex; key = lk; });
        // Binding port 0 lets the OS pick a free port, and stopping the listener at once leaves a
        // loopback port nothing accepts on, so a proxy there refuses the connection.
        TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        int port = ((IPEndPoint)closed.LocalEndpoint).Port;
        closed.Stop();
        IWebProxy proxy = System.Net.Http.HttpClient.DefaultProxy;
        // HttpClient.DefaultProxy is process-wide, so the finally block restores the old proxy
        // even if SendRequest throws.
        System.Net.Http.HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
        try
        {
            client.SendRequest("http://gate.example/", 105, Seid("ACC-WS-79"), true, -105);
        }
        finally
        {
            System.Net.Http.HttpClient.DefaultProxy = proxy;
        }

        // The error listener gets the link key passed as SendRequest's last argument, which tells
        // it which request failed.
        Assert.Equal(-105, key);
        Assert.Equal(WebExceptionStatus.ConnectFailure, Assert.IsType<WebException>(error).Status);
    }
}
