// The start: sets the engine stand-in's paths, loads the startup scene and runs frames, printing
// the log and, when it changes, the screen: what OnGUI drew and the NGUI objects shown. Input
// lines from stdin:
//   press <button caption> | click <GameObject name> | type <GameObject name> <text>
//   key <KeyCode> | send <GameObject name> <method> [text] | quit
// and prints what the game puts on the clipboard.
// It ends at Application.Quit, at `quit`, or once stdin has ended and the log has been quiet for 3 s
// with no request in flight.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Program
{
    static DateTime lastOutput = DateTime.Now;
    static readonly HttpRequests requests;

    // Listens before Main runs (and before a test's game starts a request).
    static Program() { requests = new HttpRequests(); }

    /// <summary>
    /// True once nothing has been printed for that many seconds; while a request is in flight (a
    /// WWW not done, an HTTP request not answered) the time counts anew.
    /// </summary>
    public static bool Quiet(double seconds)
    {
        if (requests.InFlight > 0 || WWW.NotDone > 0) lastOutput = DateTime.Now;
        return (DateTime.Now - lastOutput).TotalSeconds > seconds;
    }

    /// <summary>The repository: the folder above this program that holds Game.sln.</summary>
    public static string Root()
    {
        for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            if (File.Exists(Path.Combine(dir.FullName, "Game.sln"))) return dir.FullName;
        return Directory.GetCurrentDirectory();
    }

    public static int Main(string[] args)
    {
        string root = Root();
        string scene = null, data = root, persistent = Path.Combine(Path.GetTempPath(), "game-persistent"), device = Path.Combine(root, "stubs", "device.txt");
        for (int i = 0; i < args.Length; i++)
        {
            string value = i + 1 < args.Length ? args[i + 1] : null;
            switch (args[i])
            {
                case "--data": data = value; i++; break;
                case "--persistent": persistent = value; i++; break;
                case "--device": device = value; i++; break;
                case "--scene": scene = value; i++; break;
                default:
                    Console.Error.WriteLine("usage: player [--data DIR] [--persistent DIR] [--device FILE] [--scene errors|accounts|huawei|pay]");
                    return 2;
            }
        }

        Engine.Output = line => { Console.WriteLine(line); lastOutput = DateTime.Now; };
        Engine.Reset(data, persistent, device);
        Console.WriteLine("[player] data " + Application.dataPath + ", saved files " + Application.persistentDataPath);
        StartupScene.Load();
        bool cityScene = scene == "accounts" || scene == "pay", city = cityScene, huawei = scene == "huawei";
        if (scene != null && !city && !huawei && !StartupScene.Add(scene))
        {
            Console.Error.WriteLine("[player] no scene " + scene);
            return 2;
        }

        ConcurrentQueue<string> input = new ConcurrentQueue<string>();
        bool inputEnded = false;
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) input.Enqueue(line);
            inputEnded = true;
        });
        reader.IsBackground = true;
        reader.Start();

        string screen = "", clipboard = GUIUtility.systemCopyBuffer, waiting = null;
        int levels = 0;
        while (!Engine.HasQuit)
        {
            // A scene of the city's loads once the player is signed in and in the game, and again
            // once the sign-in that follows a scene load (its loading panel shown) is over.
            WSAccMgr accMgr = UnityEngine.Object.FindObjectOfType<WSAccMgr>();
            if (cityScene && levels != Engine.LevelsLoaded && GameObject.Find("LevelLoadPanel") != null)
            {
                levels = Engine.LevelsLoaded;
                city = true;
            }
            if (city && accMgr.dranenexUser != null && accMgr.dranenexUser._WST != "" && GameObject.Find("LevelLoadPanel") == null)
            {
                city = false;
                StartupScene.Add(scene);
            }
            // The HuaWei scene comes once the game's start has the phone's device info.
            if (huawei && ScopeHolder.attr.ContainsKey("android_sdcard_path"))
            {
                huawei = false;
                StartupScene.Add(scene);
            }
            // A command for a button or object not shown yet waits for it; later lines wait behind it.
            string command;
            if (waiting == null && Engine.PendingPress == null && input.TryDequeue(out command) && command.Trim().Length > 0)
            {
                waiting = command.Trim();
                Engine.Output("> " + waiting);
            }
            if (waiting != null && Run(waiting)) waiting = null;
            Engine.Frame();
            string shown = Engine.ScreenText + Shown();
            if (shown != screen)
            {
                screen = shown;
                Engine.Output("--- screen ---\n" + (screen.Length == 0 ? "(nothing)\n" : screen) + "--------------");
            }
            if (GUIUtility.systemCopyBuffer != clipboard)
            {
                clipboard = GUIUtility.systemCopyBuffer;
                Engine.Output("--- clipboard ---\n" + clipboard + "-----------------");
            }
            if (inputEnded && Quiet(3))
            {
                if (Engine.PendingPress != null) Console.WriteLine("[player] no button \"" + Engine.PendingPress + "\" was shown");
                if (waiting != null) Console.WriteLine("[player] not done, nothing to do it on: " + waiting);
                if (!input.IsEmpty) Console.WriteLine("[player] " + input.Count + " more input lines not read");
                break;
            }
            Thread.Sleep(15);
        }
        PlayerPrefs.Save();
        return 0;
    }

    /// <summary>The NGUI objects shown: labels (name: text), buttons ([name] caption) and toggles.</summary>
    public static string Shown()
    {
        StringBuilder text = new StringBuilder();
        foreach (Component c in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)))
        {
            UILabel label = c as UILabel;
            bool button = c.GetComponent<UIButton>() != null || c.GetComponent<UIEventListener>() != null;
            if (label != null) text.Append(button ? "[" + c.name + "] " : c.name + ": ").Append(label.text).Append('\n');
            else if (c is UIToggle) text.Append("[" + c.name + "] ").Append(((UIToggle)c).value ? "on" : "off").Append('\n');
            else if (c is UIEventListener && c.GetComponent<UILabel>() == null) text.Append("[" + c.name + "]\n");
        }
        return text.ToString();
    }

    /// <summary>A touch on the NGUI object of that name: in the next frame NGUI sends it OnClick.</summary>
    public static bool Click(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go != null) Engine.Click(go);
        return go != null;
    }

    /// <summary>Text typed into the NGUI input of that name, which its label holds.</summary>
    public static bool Type(string name, string text)
    {
        GameObject go = GameObject.Find(name);
        UILabel label = go == null ? null : go.GetComponent<UILabel>();
        if (label != null) label.text = text;
        return label != null;
    }

    /// <summary>Carries out an input line; false while the object it names is not shown.</summary>
    static bool Run(string command)
    {
        string[] parts = command.Split(new[] { ' ' }, 2);
        string arg = parts.Length > 1 ? parts[1] : "";
        KeyCode key;
        switch (parts[0])
        {
            case "press": Engine.Press(arg); return true;
            case "click": return Click(arg);
            case "type":
                string[] typed = arg.Split(new[] { ' ' }, 2);
                return Type(typed[0], typed.Length > 1 ? typed[1] : "");
            case "key":
                if (Enum.TryParse(arg, out key)) Engine.KeyDown(key);
                else Console.WriteLine("[player] no key " + arg);
                return true;
            case "send":
                // The phone's answers come late: this one waits until the object is there and the
                // game has been quiet for half a second, with no request in flight.
                string[] sent = arg.Split(new[] { ' ' }, 3);
                if (sent.Length < 2) Console.WriteLine("[player] send <GameObject name> <method> [text]");
                else if (GameObject.Find(sent[0]) == null || !Quiet(0.5)) return false;
                else Engine.UnitySendMessage(sent[0], sent[1], sent.Length > 2 ? sent[2] : "");
                return true;
            case "quit": Application.Quit(); return true;
        }
        Console.WriteLine("[player] commands: press <caption>, click <name>, type <name> <text>, key <KeyCode>, send <name> <method> [text], quit");
        return true;
    }
}
