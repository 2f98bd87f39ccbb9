// Test helper: runs the game in-process as the player does (Engine, StartupScene) on a copy of
// the packaged data, against the servers' stand-in on a free port, set as the proxy in code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameRun
{
    static readonly string Root = Program.Root();
    public static GameServers Servers;

    public readonly string DataPath = Temp();
    public readonly string PersistentPath;
    readonly List<string> lines = new List<string>();

    /// <summary>
    /// Copies the packaged data (of a folder under the repository, when named), lets the test
    /// change it, then starts the game with the saved files of an earlier run, when given; without
    /// the startup scene, the engine runs an empty scene.
    /// </summary>
    public GameRun(Action<string> changeStreamingAssets = null, string data = "", string persistent = null, bool startup = true)
    {
        PersistentPath = persistent ?? Temp();
        if (Servers == null)
        {
            Servers = GameServers.Start(0, Path.Combine(Root, "stubs", "Servers", "www"), Path.Combine(Temp(), "servers-state.json"));
            WebProxy proxy = new WebProxy(Servers.App.Urls.First());
            HttpClient.DefaultProxy = proxy;
            WebRequest.DefaultWebProxy = proxy;
        }
        string assets = Path.Combine(DataPath, "StreamingAssets");
        Copy(Path.Combine(Root, data, "StreamingAssets"), assets);
        if (changeStreamingAssets != null) changeStreamingAssets(assets);
        ResetStatics(typeof(AppLauncher).Assembly);
        Engine.Output = Add;
        GameServers.Log = Add;
        Engine.Reset(DataPath, PersistentPath, Path.Combine(Root, "stubs", "device.txt"));
        // Each run's phone is another, but for a run with the saved files of an earlier one.
        Phone.Device.Set("androidId", GameServer.Md5Hex(PersistentPath).Substring(0, 16));
        if (startup) StartupScene.Load();
    }

    /// <summary>Runs frames until the condition holds, the app quits or the time is up; true when the condition held.</summary>
    public bool Until(Func<bool> condition, double seconds = 20)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!condition())
        {
            if (Engine.HasQuit || DateTime.Now > end) return false;
            Engine.Frame();
            System.Threading.Thread.Sleep(1);
        }
        return true;
    }

    /// <summary>Ends the app (its PlayerPrefs are saved), as before a later run with its saved files.</summary>
    public void Quit()
    {
        Application.Quit();
        Assert.True(Until(() => Engine.HasQuit));
    }

    void Add(string line) { lock (lines) lines.Add(line); }

    public int Count(string text) { lock (lines) return lines.Count(l => l.Contains(text)); }

    public bool Logged(string text) { return Count(text) > 0; }

    public string[] Lines() { lock (lines) return lines.ToArray(); }

    public bool Launched { get { return Logged("[engine] instantiate Game"); } }

    public static bool Shown(string name) { return GameObject.Find(name) != null; }

    /// <summary>A game started and signed in (the account login answered, the loading panel gone), with that scene added.</summary>
    public static GameRun SignedIn(string scene, Action<string> changeStreamingAssets = null)
    {
        GameRun run = new GameRun(changeStreamingAssets);
        Assert.True(run.Until(() => run.Logged("cmd 100 ") && !Shown("LevelLoadPanel")));
        Assert.True(StartupScene.Add(scene));
        Engine.Frame();
        return run;
    }

    public static string Temp()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        foreach (string dir in Directory.GetDirectories(from)) Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
    }

    // A new process starts with fresh statics; each test starts the game as one. Their first
    // values are taken before any test runs, and put back before each.
    static readonly List<Action> restoreStatics = SnapshotStatics(typeof(AppLauncher).Assembly);

    static List<Action> SnapshotStatics(Assembly game)
    {
        List<Action> restore = new List<Action>();
        foreach (Type type in game.GetTypes().Where(t => !t.ContainsGenericParameters))
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.IsLiteral || f.IsInitOnly) continue;
                object first = f.GetValue(null);
                System.Collections.IDictionary dict = first as System.Collections.IDictionary;
                if (dict != null && dict.Count == 0) restore.Add(() => { dict.Clear(); f.SetValue(null, dict); });
                else restore.Add(() => f.SetValue(null, first));
            }
        }
        return restore;
    }

    static void ResetStatics(Assembly game) { restoreStatics.ForEach(r => r()); }
}
