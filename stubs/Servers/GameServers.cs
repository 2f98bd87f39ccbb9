// Stand-in for the game's servers, behind one HTTP port that the player and the tests use as
// their proxy, so the hosts the code names keep their names. By host and path:
// any GET of a file under www/<host>/... is the update server (ranges too); any other POST is
// the gate or game server (GameServer). Accounts are kept in the state file (--state).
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

    readonly string www;
    readonly GameServer game;

    GameServers(string www, ServerState state)
    {
        this.www = Path.GetFullPath(www);
        game = new GameServer(state);
    }

    /// <summary>Starts listening on 127.0.0.1 (port 0: a free one); the url it answers on is in app.Urls.</summary>
    public static WebApplication Start(int port, string www, string stateFile)
    {
        GameServers servers = new GameServers(www, ServerState.Load(stateFile));
        WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, port));
        WebApplication app = builder.Build();
        app.Run(servers.Handle);
        app.StartAsync().Wait();
        return app;
    }

    async Task Handle(HttpContext ctx)
    {
        HttpRequest req = ctx.Request;
        string range = req.Headers.Range.Count > 0 ? " Range: " + req.Headers.Range : "";
        Log("[servers] " + req.Method + " " + req.Host + req.Path + req.QueryString + range);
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
        else
        {
            JsonNode request = JsonNode.Parse(await new StreamReader(req.Body).ReadToEndAsync());
            int cmd = (int)request["cmd"];
            JsonObject answer = game.Answer(cmd, request["data"], request["scope"]);
            Log("[servers]   cmd " + cmd + " " + request["data"]?.ToJsonString() + " -> " + answer.ToJsonString());
            await ctx.Response.WriteAsync(new JsonObject { ["cmd"] = cmd, ["data"] = answer }.ToJsonString());
            return;
        }
        ctx.Response.StatusCode = 404;
    }

    public static void Main(string[] args)
    {
        int port = 8787;
        string www = "stubs/Servers/www", state = Path.Combine(Path.GetTempPath(), "game-servers-state.json");
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else if (args[i] == "--www") www = args[i + 1];
            else if (args[i] == "--state") state = args[i + 1];
        }
        WebApplication app = Start(port, www, state);
        Console.WriteLine("[servers] listening on " + string.Join(", ", app.Urls));
        app.WaitForShutdown();
    }
}
