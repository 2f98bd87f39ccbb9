/*
 * Draws an immediate-mode GUI progress bar with a value label and a hint line near the bottom of
 * the screen. myOnGUI lays out its rectangles from the screen size on its first call and draws
 * nothing while progress is zero or less. It takes its skin from UpdateManager.Instance.theSkin.
 * progress, text and UpdateHint are plain accessors over the fields the draw reads.
 */
using UnityEngine;
public class UpdateProgressBar : MonoBehaviour
{
    private bool inited = false;
    public float bloodValue = 0f;
    private float tmpValue;
    private Rect rctBloodBar;
    private Rect rctText;
    private Rect rctHint;
    public string textValue = "";
    private string _updateHint;

    public void Init()
    {
        // The layout is fixed from the screen size at first draw and is not recomputed later.
        rctBloodBar = new Rect(Screen.width / 3, Screen.height - 60, Screen.width / 3, 20);
        rctText = new Rect(rctBloodBar.right - 10, Screen.height - 60, 130, 40);
        rctHint = new Rect(0, Screen.height - 110, Screen.width, 40);
        tmpValue = bloodValue;
        inited = true;
    }
    public void myOnGUI()
    {
        if (!inited)
        {
            Init();
        }
        if (progress <= 0)
            return;
        GUI.skin = PackUpdater.UpdateManager.Instance.theSkin;
        // Once any progress is set, the target becomes 1, so the bar eases toward full by 5% of
        // the remaining gap per call, e.g. 0.5 becomes 0.525.
        if (bloodValue > 0)
        {
            tmpValue = 1f;
        }
        bloodValue = Mathf.Lerp(bloodValue, tmpValue, 0.05f);

        GUIStyle slidestyle = GUI.skin.GetStyle("horizontalScrollbar");
        GUI.HorizontalScrollbar(rctBloodBar, 1, bloodValue, 1f, 0f, slidestyle);
        GUI.TextArea(rctText, textValue, GUI.skin.label);
        GUI.TextArea(rctHint, _updateHint, GUI.skin.label);

    }
    // Update is called once per frame
    void Update()
    {
    }

    public float progress
    {
        get
        {
            return bloodValue;
        }
        set
        {
            bloodValue = value;
        }
    }
    public string text
    {
        get
        {
            return textValue;
        }
        set
        {
            textValue = value ;
        }
    }

    public string UpdateHint
    {
        set
        {
            _updateHint = value;
        }
        get
        {
            return _updateHint;
        }
    }
};
