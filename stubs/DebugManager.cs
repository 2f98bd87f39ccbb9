// Stand-in for the crash-report service's Unity plug-in (DebugManager): it logs the settings it
// is given; no report leaves this machine.
using UnityEngine;

public static class DebugManager
{
    public static void SetConfigBeforeInit(string appId, string channel, bool debugMode)
    {
        Debug.Log("[DebugManager] crash reports: appId=" + appId + " channel=" + channel + " debug=" + debugMode);
    }
}
