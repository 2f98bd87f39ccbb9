// The start's part of the engine: the startup scene, made in code as the engine would load it
// (scenes are engine data), and the real asset and resource managers the launcher needs.
using System.Reflection;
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
        new GameObject("WSAccMgr").AddComponent<WSAccMgr>();

        GameObject panel = Child(new GameObject("UI Root"), "WSAccountPanel");
        panel.SetActive(false);
        WSAccountPanel accountPanel = panel.AddComponent<WSAccountPanel>();
        accountPanel.loginUI = Screen<WSLoginUI>(panel, "LoginUI");
        accountPanel.registerUI = Screen<WSRegisterUI>(panel, "RegisterUI");
        accountPanel.modifyPwdUI = Screen<WSModifyPwdUI>(panel, "ModifyPwdUI");
        accountPanel.switchAccUI = Screen<WSSwitchAccUI>(panel, "SwitchAccUI");
        accountPanel.tempAccTipUI = Screen<WSTempAccTipUI>(panel, "TempAccTipUI");
        panel.SetActive(true);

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

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>
    /// An NGUI screen as its prefab holds it, hidden: a child object for each public field of its
    /// script, wired to it: a label, a toggle, or a button (with a label for its caption).
    /// </summary>
    public static T Screen<T>(GameObject parent, string name) where T : MonoBehaviour
    {
        GameObject go = Child(parent, name);
        go.SetActive(false);
        T screen = go.AddComponent<T>();
        foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            if (field.FieldType == typeof(UILabel)) field.SetValue(screen, Child(go, field.Name).AddComponent<UILabel>());
            else if (field.FieldType == typeof(UIToggle)) field.SetValue(screen, Child(go, field.Name).AddComponent<UIToggle>());
            else if (field.FieldType == typeof(GameObject))
            {
                GameObject button = Child(go, field.Name);
                button.AddComponent<UIButton>();
                button.AddComponent<UILabel>();
                field.SetValue(screen, button);
            }
        }
        return screen;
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
