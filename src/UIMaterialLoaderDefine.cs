/*
 * Holds shared UI material settings (Resources subfolder, bundle prefix) and the active loader,
 * which GetMaterialLoader resolves lazily, falling back to the default loader.
 */
using UnityEngine;

public class UIMaterialLoaderDefine
{
	//materialName 为Material名
	public delegate void LoadCallbackDelegate(string materialName, Material material, System.Object paramObj1, System.Object paramObj2, string error);
	private static string m_RelativeDirInResources = "UI/AtlasNGUI/";
	private static string m_BundleNamePrefix = "UI_AtlasNGUI_";

	public static string	BundleNamePrefix			{set{m_BundleNamePrefix = value;}get{return m_BundleNamePrefix;}}
	public static string	RelativeDirInResources		{set{m_RelativeDirInResources = value;}get{return m_RelativeDirInResources;}}
	
	private static IUIMaterialLoader MaterialLoader;
	private static IUIMaterialLoader DefaultMaterialLoader;
	public static IUIMaterialLoader GetMaterialLoader()
	{
		if (DefaultMaterialLoader == null)
		{
			DefaultMaterialLoader = new UIDefaultMaterialLoader();			
		}
		// Checked before MaterialLoader, so a loader installed through SetMaterialLoader is
		// ignored outside play mode.
		if ( !Application.isPlaying )//编辑模式
		{
			return DefaultMaterialLoader;
		}
		
		if (MaterialLoader == null)
		{
			MaterialLoader = DefaultMaterialLoader;
		}

		return MaterialLoader;
	}

	public static void SetMaterialLoader(IUIMaterialLoader loader)
	{
		// Setting null makes the next play-mode call fall back to the default loader.
		MaterialLoader = loader;
	}
}
