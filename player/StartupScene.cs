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

        Panel(Child(new GameObject("UI Root"), "WSAccountPanel"), typeof(WSAccountPanel));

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

    /// <summary>An account panel, with a hidden screen for each of its screen fields (loginUI: LoginUI).</summary>
    static void Panel(GameObject go, System.Type type)
    {
        go.SetActive(false);
        Component panel = go.AddComponent(type);
        foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            if (typeof(MonoBehaviour).IsAssignableFrom(field.FieldType))
                field.SetValue(panel, Screen(field.FieldType, go, char.ToUpper(field.Name[0]) + field.Name.Substring(1), false));
        go.SetActive(true);
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>
    /// An NGUI screen as its prefab holds it, hidden unless shown: a child object for each public
    /// field of its script, wired to it: a label, a toggle, a table, a scroll view, or a button
    /// (with a label for its caption).
    /// </summary>
    public static T Screen<T>(GameObject parent, string name, bool shown = false) where T : MonoBehaviour
    {
        return (T)Screen(typeof(T), parent, name, shown);
    }

    static Component Screen(System.Type type, GameObject parent, string name, bool shown)
    {
        GameObject go = Child(parent, name);
        go.SetActive(false);
        Component screen = go.AddComponent(type);
        foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            if (field.FieldType == typeof(GameObject) || field.FieldType == typeof(UIButton))
            {
                GameObject button = Child(go, field.Name);
                button.AddComponent<UILabel>();
                UIButton component = button.AddComponent<UIButton>();
                field.SetValue(screen, field.FieldType == typeof(UIButton) ? component : button);
            }
            else if (typeof(MonoBehaviour).IsAssignableFrom(field.FieldType) && field.FieldType.Assembly == typeof(UILabel).Assembly)
            {
                field.SetValue(screen, Child(go, field.Name).AddComponent(field.FieldType));
            }
        }
        go.SetActive(shown);
        return screen;
    }

    /// <summary>
    /// Adds another scene's objects: "errors" is the on-screen log viewer (ErrorDisplay), its logs
    /// drawn; "accounts" the city's account panel and the account screens that the city's settings
    /// (not here) open, shown, with the objects they look up; "huawei" (once the device info is
    /// there) the HuaWei channel's account panel, whose account check runs as it starts; "pay" the
    /// payment panels, the payment, channel SDK, attribution and ad objects, and the example's
    /// buttons that call them. Loaded again, a scene adds none of the objects that a load kept.
    /// </summary>
    public static bool Add(string scene)
    {
        switch (scene)
        {
            case "errors":
                new GameObject("ErrorDisplay").AddComponent<ErrorDisplay>().Log = true;
                return true;
            case "accounts":
                new GameObject("SendBindEmail").AddComponent<SendBindEmail>();
                new GameObject("QUASANIAManager").AddComponent<QUASANIAManager>();
                // Loaded again, the scene finds what a scene load kept: the city, which holds a kept panel.
                if (GameObject.Find("City") != null) return true;
                GameObject city = new GameObject("City");
                Panel(Child(city, "CityAccountPanel"), typeof(WSAccountPanel));
                Screen<WSAccInfoUI>(city, "AccInfoUI", true);
                Screen<CityInfo91ItemCtrl>(city, "CityInfo91Item", true);
                Screen<CityInfoQUASANIAItemCtrl>(city, "CityInfoQUASANIAItem", true);
                UserAgreementPanelCtrl agreement = Screen<UserAgreementPanelCtrl>(city, "UserAgreementPanel", true);
                Object.DestroyImmediate(agreement.content);
                agreement.content = Child(city, "AgreementContent");
                agreement.content.AddComponent<UserAgreementContent>();

                return true;
            case "pay":
                GameObject payPanels = new GameObject("MIPayPanel");
                payPanels.SetActive(false);
                MIPayPanelManager panels = payPanels.AddComponent<MIPayPanelManager>();
                panels.choosePayWay = Screen<ChoosePayWay>(payPanels, "ChoosePayWay", true);
                panels.cardPayPanel = Child(payPanels, "CardPayPanel").AddComponent<CardPayPanel>();
                GameObject prefabs = Child(new GameObject("PayPrefabs"), "Items");
                prefabs.transform.parent.gameObject.SetActive(false);
                panels.choosePayWay.itemPrefab = new[] { Screen<PayWayItemCtrl>(prefabs, "CardWay", true), Screen<PayWayItemCtrl>(prefabs, "StoreWay", true) };
                payPanels.SetActive(true);
                Screen<PayCardTypeItem>(new GameObject("CardTypes"), "CardTypeItem", true);
                foreach (string plugin in new[] { "WSPayMgr", "VIVOPlugin", "DangLePlugin", "DuoKuPlugin", "WDJPlugin", "TnkFactoryPlugin", "AdjustManager", "AdLatteManager" })
                    if (GameObject.Find(plugin) == null) new GameObject(plugin).AddComponent(typeof(AppLauncher).Assembly.GetType(plugin));
                new GameObject("PayExample").AddComponent<PayExample>();
                return true;
            case "huawei":
                // The account manager gets the device info, as the channel's gate (stripped) would give it.
                Object.FindObjectOfType<WSAccMgr>().Init();
                new GameObject("AndroidHuaWeiPlugin").AddComponent<AndroidHuaWeiPlugin>();
                Panel(new GameObject("HuaWeiPanel"), typeof(WSForHuaWeiPannel));
                return true;
        }
        return false;
    }
}
