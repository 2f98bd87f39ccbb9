using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers the game's scripts share.
/// </summary>
public class CommonUtil
{
    private static Dictionary<string, string> assetBundleNames = new Dictionary<string, string>();

    public static void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Names the bundle that holds the assets of a kind ("config", "resource", "game").
    /// </summary>
    public static void SetAssetBundleName(string key, string bundleName)
    {
        assetBundleNames[key] = bundleName;
    }
}
