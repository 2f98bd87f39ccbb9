// The start: sets the engine stand-in's paths, loads the startup scene and runs frames, printing
// the log and, when it changes, the screen. Input lines from stdin:
//   press <button caption> | key <KeyCode> | quit
// and prints what the game puts on the clipboard.
// It ends at Application.Quit, at `quit`, or once stdin has ended and the log has been quiet for 3 s.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
    static DateTime lastOutput = DateTime.Now;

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
                    Console.Error.WriteLine("usage: player [--data DIR] [--persistent DIR] [--device FILE] [--scene errors]");
                    return 2;
            }
        }

        Engine.Output = line => { Console.WriteLine(line); lastOutput = DateTime.Now; };
        Engine.Reset(data, persistent, device);
        Console.WriteLine("[player] data " + Application.dataPath + ", saved files " + Application.persistentDataPath);
        StartupScene.Load();
        if (scene != null && !StartupScene.Add(scene))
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

        string screen = "", clipboard = GUIUtility.systemCopyBuffer;
        while (!Engine.HasQuit)
        {
            string command;
            if (Engine.PendingPress == null && input.TryDequeue(out command)) Run(command.Trim());
            Engine.Frame();
            if (Engine.ScreenText != screen)
            {
                screen = Engine.ScreenText;
                Engine.Output("--- screen ---\n" + (screen.Length == 0 ? "(nothing)\n" : screen) + "--------------");
            }
            if (GUIUtility.systemCopyBuffer != clipboard)
            {
                clipboard = GUIUtility.systemCopyBuffer;
                Engine.Output("--- clipboard ---\n" + clipboard + "-----------------");
            }
            if (inputEnded && input.IsEmpty && (DateTime.Now - lastOutput).TotalSeconds > 3)
            {
                if (Engine.PendingPress != null) Console.WriteLine("[player] no button \"" + Engine.PendingPress + "\" was shown");
                break;
            }
            Thread.Sleep(15);
        }
        PlayerPrefs.Save();
        return 0;
    }

    static void Run(string command)
    {
        if (command.Length == 0) return;
        Engine.Output("> " + command);
        string[] parts = command.Split(new[] { ' ' }, 2);
        string arg = parts.Length > 1 ? parts[1] : "";
        KeyCode key;
        switch (parts[0])
        {
            case "press": Engine.Press(arg); break;
            case "key":
                if (Enum.TryParse(arg, out key)) Engine.KeyDown(key);
                else Console.WriteLine("[player] no key " + arg);
                break;
            case "quit": Application.Quit(); break;
            default: Console.WriteLine("[player] commands: press <caption>, key <KeyCode>, quit"); break;
        }
    }
}
