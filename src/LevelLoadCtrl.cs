/*
 * A singleton panel built in code: Instance makes a new GameObject kept across scenes, whose Awake
 * adds the loading label and hides it until ShowPanel.
 */
using UnityEngine;

/// <summary>
/// The loading panel shown while the player is signed in.
/// </summary>
public class LevelLoadCtrl : MonoBehaviour
{
    private static LevelLoadCtrl mInstance;

    public static LevelLoadCtrl Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject go = new GameObject("LevelLoadPanel");
                DontDestroyOnLoad(go);
                mInstance = go.AddComponent<LevelLoadCtrl>();
            }
            return mInstance;
        }
    }

    void Awake()
    {
        // A missing common.loading key gives a null text.
        UIFactory.AddLabel(gameObject, "LevelLoadText", I18NManager.Instance.GetProp("common.loading"));
        gameObject.SetActive(false);
    }

    public void ShowPanel()
    {
        gameObject.SetActive(true);
    }

    public void HidePanel()
    {
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        // Cleared so the next Instance access builds a new panel.
        mInstance = null;
    }
}
