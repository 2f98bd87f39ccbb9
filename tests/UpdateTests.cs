// The resource update from the update server: downloads, prompts and retry, each as the start
// reaches it (the servers' stand-in holds version 1.0.1 with a changed and a new bundle).
using System.IO;
using Phone;
using UnityEngine;
using Xunit;

public class UpdateTests
{
    /// <summary>
    /// Folder of the files the update server serves, used to check that downloaded bundles match
    /// them.
    /// </summary>
    static readonly string Server = Program.Root() + "/stubs/Servers/www/update.example/res/android/";

    static string Read(string path) { return File.ReadAllText(path); }

    [Fact]
    public void ANewerServerVersionDownloadsTheChangedAndNewBundlesAndLoadsThemFromRes()
    {
        GameRun run = new GameRun();

        // Launched turns true only after the update has run, so everything below checks the
        // finished state.
        Assert.True(run.Until(() => run.Launched));
        Assert.Equal(Read(Server + "Resources_Font.assetbundle"), Read(run.PersistentPath + "/Res/Resources_Font.assetbundle"));
        Assert.Equal(Read(Server + "Resources_Event.assetbundle"), Read(run.PersistentPath + "/Res/Resources_Event.assetbundle"));
        // Resources_UI is not changed on the server, so it is not downloaded into Res.
        Assert.False(File.Exists(run.PersistentPath + "/Res/Resources_UI.assetbundle"));
        // The server's bundle list and version 1.0.1 are recorded under Config after the download.
        Assert.Equal(Read(Server + "bundle_version.txt"), Read(run.PersistentPath + "/Config/bundle_version.txt"));
        Assert.Equal("Version=1.0.1\n", Read(run.PersistentPath + "/Config/version.txt"));
        // Downloaded bundles are moved out of ResTemp, leaving no .assetbundle files there.
        Assert.Empty(Directory.GetFiles(run.PersistentPath + "/ResTemp/", "*.assetbundle"));
        Assert.True(run.Logged("[www] file://" + run.PersistentPath + "/Res/Resources_Font.assetbundle"));
    }

    [Fact]
    public void APartialDownloadLeftInResTempIsResumedAndALongerOneIsDownloadedWhole()
    {
        string saved = GameRun.Temp();
        Directory.CreateDirectory(saved + "/ResTemp");
        // The Font file holds the first 5 characters, so it is resumed with "bytes=5-"; the Event
        // file is longer than the server's, so it is fetched whole; both end equal to the
        // server's.
        File.WriteAllText(saved + "/ResTemp/Resources_Font.assetbundle", Read(Server + "Resources_Font.assetbundle").Substring(0, 5));
        File.WriteAllText(saved + "/ResTemp/Resources_Event.assetbundle", Read(Server + "Resources_Event.assetbundle") + "StaleTail\n");

        GameRun run = new GameRun(persistent: saved);

        Assert.True(run.Until(() => run.Launched));
        Assert.True(run.Logged("Resources_Font.assetbundle?db=") && run.Logged("Range: bytes=5-"));
        Assert.Equal(Read(Server + "Resources_Font.assetbundle"), Read(saved + "/Res/Resources_Font.assetbundle"));
        Assert.Equal(Read(Server + "Resources_Event.assetbundle"), Read(saved + "/Res/Resources_Event.assetbundle"));
    }

    [Fact]
    public void AServerFileListThatCantBeReadFailsTheUpdateAndRecordsNoVersion()
    {
        // The config points the update at a folder with no file list, so the update stops with
        // that text, version.txt keeps 1.0.0 and the game never launches.
        GameRun run = new GameRun(assets => File.WriteAllText(assets + "/Config/update_cfg.txt",
            "update.enable=true\nupdateserver.update.url=http://update.example/res/nolist/\n"));

        Assert.True(run.Until(() => Engine.ScreenText.Contains("Load server file list failed!")));
        Assert.Equal("Version=1.0.0\n", Read(run.PersistentPath + "/Config/version.txt"));
        Assert.False(run.Launched);
    }

    [Fact]
    public void AResTempOfAnOlderServerVersionIsEmptiedFirst()
    {
        string saved = GameRun.Temp();
        Directory.CreateDirectory(saved + "/ResTemp");
        // A ResTemp recorded as 1.0.0, older than the server's 1.0.1, is emptied before
        // downloading, so its old bundle neither remains there nor reaches Res.
        File.WriteAllText(saved + "/ResTemp/version.txt", "Version=1.0.0\n");
        File.WriteAllText(saved + "/ResTemp/Resources_Old.assetbundle", "Old\n");

        GameRun run = new GameRun(persistent: saved);

        Assert.True(run.Until(() => run.Launched));
        Assert.False(File.Exists(saved + "/ResTemp/Resources_Old.assetbundle"));
        Assert.False(File.Exists(saved + "/Res/Resources_Old.assetbundle"));
    }

    [Fact]
    public void ANewerPackagedVersionDeletesTheStaleCachedBundlesAndCopiesTheConfigsAgain()
    {
        // A first run fills the persistent folder and quits, and the second runs a 1.0.2 package
        // variant over the same folder.
        GameRun first = new GameRun();
        Assert.True(first.Until(() => first.Launched));
        first.Quit();

        GameRun run = new GameRun(data: "variants/apk-1.0.2", persistent: first.PersistentPath);

        Assert.True(run.Until(() => run.Launched));
        // The cached 1.0.1 bundles are deleted, configs such as load.xml are copied again,
        // version.txt says 1.0.2 and fonts load from the packaged StreamingAssets.
        Assert.False(File.Exists(run.PersistentPath + "/Res/Resources_Font.assetbundle"));
        Assert.False(File.Exists(run.PersistentPath + "/Res/Resources_Event.assetbundle"));
        Assert.True(run.Logged("Will copy file " + run.DataPath + "/StreamingAssets/Config/load.xml"));
        Assert.Equal("Version=1.0.2\n", Read(run.PersistentPath + "/Config/version.txt"));
        Assert.True(run.Logged("[www] file://" + run.DataPath + "/StreamingAssets/Res/Resources_Font.assetbundle"));
    }

    [Fact]
    public void AnAppOlderThanTheServersOffersTheManualUpdateOrASkipToTheAutoUpdate()
    {
        GameRun run = new GameRun();
        // An app version of 0.9.0 is below the server's, so the prompt appears; Download opens the
        // app's download address and Not now goes on to the resource update.
        Device.Set("versionName", "0.9.0");

        Assert.True(run.Until(() => Engine.ScreenText.Contains("A new version of the game is out.")));
        Engine.Press("Download");
        Assert.True(run.Until(() => run.Logged("[app] open url http://update.example/app/stormoftank.apk")));
        Engine.Press("Not now");
        Assert.True(run.Until(() => run.Launched));
        Assert.True(File.Exists(run.PersistentPath + "/Res/Resources_Event.assetbundle"));
    }

    [Fact]
    public void OnAMobileNetworkTheDownloadWaitsForContinue()
    {
        GameRun run = new GameRun();
        // On a 4G network no bundle is requested until the prompt's "确定" is pressed; after that
        // the update finishes and the game launches.
        Device.Set("networkType", "4G");

        Assert.True(run.Until(() => Engine.ScreenText.Contains("You are on a 4G network")));
        Assert.False(run.Logged(".assetbundle?db="));
        Engine.Press("确定");
        Assert.True(run.Until(() => run.Launched));
        Assert.True(File.Exists(run.PersistentPath + "/Res/Resources_Event.assetbundle"));
    }

    [Fact]
    public void OnAMobileNetworkQuitQuits()
    {
        GameRun run = new GameRun();
        Device.Set("networkType", "4G");

        // Pressing "退出" on the same prompt quits before any bundle is requested.
        Assert.True(run.Until(() => Engine.ScreenText.Contains("[button] 退出")));
        Engine.Press("退出");
        Assert.True(run.Until(() => Engine.HasQuit));
        Assert.False(run.Logged(".assetbundle?db="));
    }

    [Fact]
    public void AFailedDownloadOffersARetryThatStartsTheUpdateAgain()
    {
        // In this variant the download of Resources_Missing.assetbundle fails, and the window
        // names that file beside a retry button.
        GameRun run = new GameRun(data: "variants/broken-update");

        Assert.True(run.Until(() => Engine.ScreenText.Contains("[button] 重新下载")));
        Assert.Contains("[window] 更新", Engine.ScreenText);
        Assert.Contains("文件<Resources_Missing.assetbundle>", Engine.ScreenText);
        // server_update.txt is fetched once before the retry and again after it, so the retry
        // restarts the update from its first request; it fails again, and the game never launches.
        Assert.Equal(1, run.Count("[servers] GET update.example/res/broken/server_update.txt"));
        Engine.Press("重新下载");
        Assert.True(run.Until(() => run.Count("[servers] GET update.example/res/broken/server_update.txt") == 2));
        Assert.False(run.Launched);
    }

    [Fact]
    public void ClosingAMessageShownOverAnotherLetsTheGameRunAgain()
    {
        GameRun run = new GameRun(startup: false);
        UpdateMsgBox.Instance.Show("first");
        UpdateMsgBox.Instance.Show("second");
        Assert.True(run.Until(() => Engine.ScreenText.Contains("second")));
        // While a message is up, Time.timeScale is 0, pausing the game.
        Assert.Equal(0f, Time.timeScale);

        // One press of "确定" leaves no window on screen and brings Time.timeScale back to 1.
        Engine.Press("确定");
        Assert.True(run.Until(() => !Engine.ScreenText.Contains("[window]")));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void WithNoNetworkTheOnlyWayOnIsToQuit()
    {
        GameRun run = new GameRun();
        // With the network unreachable, the only prompt is the OK that quits, and no http request
        // is ever made.
        Device.Set("reachable", "false");

        Assert.True(run.Until(() => Engine.ScreenText.Contains("No network.")));
        Engine.Press("OK");
        Assert.True(run.Until(() => Engine.HasQuit));
        Assert.False(run.Logged("[www] http://"));
    }

    [Fact]
    public void EscapeDuringTheUpdateAsksToQuitAndCanBeCancelledOrQuit()
    {
        GameRun run = new GameRun();
        Device.Set("networkType", "4G");
        Assert.True(run.Until(() => Engine.ScreenText.Contains("You are on a 4G network")));

        // Escape opens a quit question; pressing its "Quit the game?" button closes the window
        // without quitting.
        Engine.KeyDown(KeyCode.Escape);
        Assert.True(run.Until(() => Engine.ScreenText.Contains("[button] Quit the game?")));
        Engine.Press("Quit the game?");
        Assert.True(run.Until(() => !Engine.ScreenText.Contains("[window]")));
        Assert.False(Engine.HasQuit);

        // Its OK quits, though the network prompt's continue was never pressed.
        Engine.KeyDown(KeyCode.Escape);
        Assert.True(run.Until(() => Engine.ScreenText.Contains("[button] Quit the game?")));
        Engine.Press("OK");
        Assert.True(run.Until(() => Engine.HasQuit));
        Assert.False(run.Logged(".assetbundle?db="));
    }
}
