// The launcher chain that AppLauncher drives, from the startup scene to the launched Game prefab.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class LauncherTests
{
    [Fact]
    public void StartWithUpdateDisabledReachesTheLaunch()
    {
        // Turns updating off before the game starts.
        GameRun run = new GameRun(assets => File.WriteAllText(assets + "/Config/update_cfg.txt",
            "update.enable=false\nupdateserver.update.url=http://update.example/res/android/\n"));

        Assert.True(run.Until(() => run.Launched));
        // With updating off, no web request is logged at all.
        Assert.False(run.Logged("[www] http://"));
        Assert.NotNull(GameObject.Find("Game(Clone)"));
    }

    [Fact]
    public void AStartWithTheServerUpToDateDownloadsNothingAndReachesTheLaunch()
    {
        // The first run fills the persistent folder, so the second run, using the same folder,
        // finds itself up to date.
        GameRun first = new GameRun();
        Assert.True(first.Until(() => first.Launched));
        first.Quit();

        GameRun run = new GameRun(persistent: first.PersistentPath);
        Assert.True(run.Until(() => run.Launched));
        Assert.True(run.Logged("[www] http://update.example/res/android/bundle_version.txt"));
        Assert.True(run.Logged("最新版本,无需更新"));
        // No bundle download URL is requested.
        Assert.False(run.Logged(".assetbundle?db="));
        Assert.False(run.Logged("Error(") || run.Logged("Exception"));
    }

    [Fact]
    public void BundlesLoadOnlyAfterTheBundlesTheyDependOn()
    {
        GameRun run = new GameRun();
        List<string> order = new List<string>();
        // The old output is kept and still called, so GameRun's log keeps every line.
        System.Action<string> log = Engine.Output;
        Engine.Output = line =>
        {
            log(line);
            // When Resources_UI starts loading, this records whether config and the font bundle
            // are already loaded; 22 is the length of "Log: LoadAssetBundle: ".
            if (line == "Log: LoadAssetBundle: Resources_UI")
                order.Add("UI after config " + AssetManager.Instance.CheckBundleLoaded("config") + ", font " + AssetManager.Instance.CheckBundleLoaded("Resources_Font"));
            else if (line.StartsWith("Log: LoadAssetBundle: ")) order.Add(line.Substring(22));
        };

        Assert.True(run.Until(() => run.Launched));
        // The order follows load.xml, where Resources_UI depends on "config,Resources_Font".
        Assert.Equal(new[] { "config", "Resources_Font", "UI after config True, font True" }, order);
    }

    [Fact]
    public void ALaunchPrefabMissingFromItsBundleShowsLaunchLoadFailed()
    {
        // launch.xml is replaced so that it names a Lobby prefab that Resources_UI does not hold.
        GameRun run = new GameRun(assets => File.WriteAllText(assets + "/Config/launch.xml",
            "<LaunchXmlLoader><Node PackName=\"Resources_UI\" PrefabName=\"Lobby\" /></LaunchXmlLoader>"));

        Assert.True(run.Until(() => Engine.ScreenText.Contains("Launch load failed!")));
        Assert.Contains("Launch load failed! PackName=Resources_UI PrefabName=Lobby", Engine.ScreenText);
        Assert.False(run.Launched);
    }

    [Fact]
    public void APackWithNoBundleToLoadFailsTheLoad()
    {
        GameRun run = new GameRun(assets =>
        {
            File.WriteAllText(assets + "/Config/update_cfg.txt", "update.enable=false\nupdateserver.update.url=http://update.example/res/android/\n");
            // load.xml names a pack with no bundle file, and with updating off nothing downloads
            // one.
            File.WriteAllText(assets + "/Config/load.xml", "<AssetsLoader><Node PackName=\"Resources_None\" Type=\"Bundle\" /></AssetsLoader>");
        });
        bool failed = false;
        // The handler is added after the scene loads but before any frame has run.
        PackUpdater.LoadManager.Instance.OnLoadFailed += () => failed = true;

        Assert.True(run.Until(() => failed));
        Assert.True(run.Logged("We can't found Resources_None.assetbundle"));
    }

    [Fact]
    public void ALocalBundleListThatCantBeReadIsShownAndItsOkQuits()
    {
        // The saved folder has version.txt but no bundle_version.txt, and updating is off.
        string saved = GameRun.Temp();
        Directory.CreateDirectory(saved + "/Config");
        File.WriteAllText(saved + "/Config/version.txt", "Version=1.0.0\n");
        GameRun run = new GameRun(assets => File.WriteAllText(assets + "/Config/update_cfg.txt",
            "update.enable=false\nupdateserver.update.url=http://update.example/res/android/\n"), persistent: saved);

        Assert.True(run.Until(() => Engine.ScreenText.Contains("Couldn't open file " + saved + "/Config/bundle_version.txt")));
        // Pressing the error dialog's button quits the app.
        Engine.Press("确定");
        Assert.True(run.Until(() => Engine.HasQuit));
        Assert.False(run.Launched);
    }

    [Fact]
    public void AMissingGameConfigQuitsTheApp()
    {
        // Without game_cfg.txt the launch stops before i18.txt is ever read.
        GameRun run = new GameRun(assets => File.Delete(assets + "/Config/game_cfg.txt"));

        Assert.True(run.Until(() => Engine.HasQuit));
        Assert.True(run.Logged("GameLauncher read game config failed!"));
        Assert.False(run.Logged("i18.txt"));
    }

    [Fact]
    public void ThePlayerIsNotQuietWhileARequestIsInFlight()
    {
        // The listener takes the connection and never answers, so the request stays in flight.
        new GameRun(startup: false);
        // A proxy that takes the request and holds it.
        TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
        proxy.Start();
        // The shared proxy is kept here and put back in the finally block.
        IWebProxy servers = System.Net.Http.HttpClient.DefaultProxy;
        System.Net.Http.HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port);
        try
        {
            new UJNet.NetClient().HttpGet("http://gate.example/", null, 1);
            // Waits up to 5 seconds for the request to reach the listener.
            Assert.True(SpinWait.SpinUntil(proxy.Pending, 5000));
            using (TcpClient held = proxy.AcceptTcpClient())
            {
                Thread.Sleep(100);
                // While the connection is held, Quiet(0.05) must be false.
                Assert.False(Program.Quiet(0.05));
            }
        }
        finally
        {
            // Stopping the listener and closing the held connection end the request, after which
            // Quiet must turn true within 5 seconds.
            proxy.Stop();
            System.Net.Http.HttpClient.DefaultProxy = servers;
        }
        Assert.True(SpinWait.SpinUntil(() => Program.Quiet(0.05), 5000));
    }
}
