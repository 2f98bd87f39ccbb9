// The start's part of the engine: the startup scene, made in code as the engine would load it
// (scenes are engine data), and the real asset and resource managers the launcher needs.
using Ixlarel.Asset;
using PackUpdater;
using UnityEngine;

public static class StartupScene
{
    public static void Load()
    {
        AssetManager.Instance = new AssetBundleManager();
        ResourceManager.Instance = new BundleResourceManager();

        GUISkin skin = new GUISkin();
        skin.customStyles = new GUIStyle[] { new GUIStyle(), new GUIStyle(), new GUIStyle(), new GUIStyle() };

        // A scene's objects wake once they are put together, in the scene's order.
        GameObject update = new GameObject("UpdateManager");
        update.SetActive(false);
        update.AddComponent<UpdateManager>().theSkin = skin;
        update.SetActive(true);

        GameObject launcher = new GameObject("AppLauncher");
        launcher.SetActive(false);
        AppLauncher app = launcher.AddComponent<AppLauncher>();
        app.m_PackLauncher = launcher.AddComponent<PackLauncher>();
        app.mySkin = skin;
        launcher.SetActive(true);
    }

    /// <summary>Adds another scene's objects: "errors" is the on-screen log viewer (ErrorDisplay).</summary>
    public static bool Add(string scene)
    {
        switch (scene)
        {
            case "errors":
                new GameObject("ErrorDisplay").AddComponent<ErrorDisplay>();
                return true;
        }
        return false;
    }
}
