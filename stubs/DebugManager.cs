// Stand-in for the crash-report service's Unity plug-in (DebugManager): it records the settings
// it is given and logs them; no report leaves this machine.
using UnityEngine;

public static class DebugManager
{
    public static string AppId { get; private set; }
    public static string Channel { get; private set; }
    public static bool DebugMode { get; private set; }

    public static void SetConfigBeforeInit(string appId, string channel, bool debugMode)
    {
        AppId = appId;
        Channel = channel;
        DebugMode = debugMode;
        Debug.Log("[DebugManager] crash reports: appId=" + appId + " channel=" + channel + " debug=" + debugMode);
    }
}
