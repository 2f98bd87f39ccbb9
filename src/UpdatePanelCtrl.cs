/*
 * Draws the full-screen update panel with immediate-mode GUI: a background texture under
 * UpdateManager's skin, with a progress bar created in Awake drawn on top. Callers push values
 * through the OnupdateProgress overloads, show the bar with a hint through ShowProgress, and hide
 * the bar and panel through HidePanel.
 */
using UnityEngine;
using PackUpdater;

class UpdatePanelCtrl : MonoBehaviour
{
    UpdateProgressBar percentage;
    public Texture image = null;
    /// <summary>
    /// Stored as object, so the getter casts it back before returning.
    /// </summary>
    private static System.Object mInstance;
    public static UpdatePanelCtrl Instance
    {
        get
        {
            if (mInstance == null)
            {
				mInstance = FindObjectOfType(typeof(UpdatePanelCtrl)) as UpdatePanelCtrl;

				if (mInstance == null)
				{
					GameObject obj = new GameObject("UpdatePanelCtrl");
					mInstance = obj.AddComponent(typeof(UpdatePanelCtrl)) as UpdatePanelCtrl;
				}
            }

            return (UpdatePanelCtrl)mInstance;
        }
    }

    /// <summary>
    /// Sized from the screen when the component is created; later resolution changes do not resize
    /// it.
    /// </summary>
    Rect windowRect = new Rect(0, 0, Screen.width, Screen.height);

    public void Awake()
    {
        // Registers this component so Instance returns it even when the panel was placed in a
        // scene.
        mInstance = this;
        GameObject obj = new GameObject("UpdateProgressBar");
        percentage = obj.AddComponent(typeof(UpdateProgressBar)) as UpdateProgressBar;
        percentage.gameObject.SetActive(false);
    }
    void OnGUI()
    {
        GUI.skin = UpdateManager.Instance.theSkin;
        GUI.DrawTexture(windowRect, image);
        percentage.myOnGUI();
    }

    public void OnupdateProgress(long lFileBytes, float fCurPercent, int nCount, int nComplettedCount)
    {
        percentage.progress = fCurPercent;
        // Example: 3 files done out of 10 shows "3/10"; the byte count is not used.
        percentage.text = nComplettedCount + "/" + nCount;
    }

    public void OnupdateProgress(float fCurPercent, string pro)
    {
        percentage.progress = fCurPercent;
        percentage.text = pro;
    }

    public void ShowProgress(string str)
    {
        percentage.enabled = true;
        percentage.gameObject.SetActive(true);
        percentage.UpdateHint = str;
    }

    public void HidePanel()
    {
        percentage.enabled = false;
        percentage.gameObject.SetActive(false);
        // Deactivating the panel's own GameObject stops its OnGUI, so nothing is drawn afterwards.
        gameObject.SetActive(false);
    }

	private void OnDestroy()
	{
		image = null;
		mInstance = null;
	}
}
