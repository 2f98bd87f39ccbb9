/*
 * Declares loading and unloading of UI assets by bundle and asset name, with results typed by
 * UILoadCallbackDelegate; UIManager.Instance holds the shared implementation and is null until
 * assigned.
 */
using UnityEngine;

public interface IUIManager {

    bool Load(string bundleName, string assetName, UIManager.UILoadCallbackDelegate loadCallback, object paramObj1 = null, object paramObj2 = null, bool isShowLoading = false);

	void Unload (string bundleName, string assetName);

}

public class UIManager
{
	
	public delegate void UILoadCallbackDelegate (string bundleName, string resourceName, Object obj, object paramObj1, object paramObj2,string error);
	
	private static IUIManager m_Instance = null;
	public static IUIManager Instance
	{
		set{
			m_Instance = value;
		}
		get{
			return m_Instance;
		}
	}	
	
}
