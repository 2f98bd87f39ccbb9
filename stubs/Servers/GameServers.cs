// Stand-in for the game's servers, behind one HTTP port that the player and the tests use as
// their proxy, so the hosts the code names keep their names. By host and path:
// sso.example is the sign-in server (SsoServer); payment.example the payment server (PaymentServer); any GET of a file under www/<host>/... is the
// update server (ranges too); any other POST to a host the game names is the gate or game server
// (GameServer). Another host is not served: as a proxy does for a server that is down, the answer
// is 502. Accounts are kept in the state file (--state).
using System.Net;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public class GameServers
{
    /// <summary>Where each request is told (the console; the tests read it).</summary>
    public static Action<string> Log = Console.WriteLine;

    static readonly string[] GameHosts = { "gate.example", "game.example" };

    readonly string www;
    readonly GameServer game;
    readonly SsoServer sso;
    readonly PaymentServer payment;

    public ServerState State { get; private set; }
    public WebApplication App { get; private set; }

    GameServers(string www, ServerState state)
    {
        this.www = Path.GetFullPath(www);
        State = state;
        game = new GameServer(state);
        sso = new SsoServer(state);
        payment = new PaymentServer(state);
    }

    /// <summary>Starts listening on 127.0.0.1 (port 0: a free one); the url it answers on is in App.Urls.</summary>
    public static GameServers Start(int port, string www, string stateFile)
    {
        GameServers servers = new GameServers(www, ServerState.Load(stateFile));
        WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, port));
        WebApplication app = builder.Build();
        app.Run(servers.Handle);
        app.StartAsync().Wait();
        servers.App = app;
        return servers;
    }

    async Task Handle(HttpContext ctx)
    {
        HttpRequest req = ctx.Request;
        string range = req.Headers.Range.Count > 0 ? " Range: " + req.Headers.Range : "";
        Log("[servers] " + req.Method + " " + req.Host + req.Path + req.QueryString + range);
        if (req.Host.Host == "sso.example" || req.Host.Host == "payment.example")
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> pair in req.Query) form[pair.Key] = pair.Value.ToString();
            if (req.HasFormContentType) foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> pair in await req.ReadFormAsync()) form[pair.Key] = pair.Value.ToString();
            JsonObject answer = req.Host.Host == "sso.example" ? sso.Answer(req.Path.Value, form) : payment.Answer(req.Path.Value, form);
            Log("[servers]   -> " + answer.ToJsonString());
            await ctx.Response.WriteAsync(answer.ToJsonString());
            return;
        }
        if (HttpMethods.IsGet(req.Method))
        {
            string root = Path.Combine(www, req.Host.Host);
            string file = Path.GetFullPath(Path.Combine(root, req.Path.Value.TrimStart('/')));
            if (file.StartsWith(root + Path.DirectorySeparatorChar) && File.Exists(file))
            {
                await Results.File(file, "application/octet-stream", enableRangeProcessing: true).ExecuteAsync(ctx);
                return;
            }
        }
        else if (GameHosts.Contains(req.Host.Host))
        {
            JsonNode request = JsonNode.Parse(await new StreamReader(req.Body).ReadToEndAsync());
            int cmd = (int)request["cmd"];
            JsonObject answer = game.Answer(cmd, request["data"], request["scope"]);
            Log("[servers]   cmd " + cmd + " " + request["data"]?.ToJsonString() + " -> " + answer.ToJsonString());
            await ctx.Response.WriteAsync(new JsonObject { ["cmd"] = cmd, ["data"] = answer }.ToJsonString());
            return;
        }
        else
        {
            ctx.Response.StatusCode = 502;
            return;
        }
        ctx.Response.StatusCode = 404;
    }

    public static void Main(string[] args)
    {
        int port = 8787;
        string www = "stubs/Servers/www", state = Path.Combine(Path.GetTempPath(), "game-servers-state.json"), gateClosed = null, signInClosed = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else if (args[i] == "--www") www = args[i + 1];
            else if (args[i] == "--state") state = args[i + 1];
            else if (args[i] == "--gate-closed") gateClosed = args[i + 1];
            else if (args[i] == "--sign-in-closed") signInClosed = args[i + 1];
        }
        GameServers servers = Start(port, www, state);
        servers.State.GateClosed = gateClosed;
        servers.State.SignInClosed = signInClosed;
        Console.WriteLine("[servers] listening on " + string.Join(", ", servers.App.Urls) + ", state in " + state);
        servers.App.WaitForShutdown();
    }
}
