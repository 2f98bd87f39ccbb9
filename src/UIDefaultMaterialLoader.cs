/*
 * Builds project paths that start with "Assets" from full data paths or Resources-relative paths,
 * using backslashes only in the Windows editor, and loads UI materials synchronously from
 * Resources.
 */
using UnityEngine;

public class UIDefaultMaterialLoader : IUIMaterialLoader {

	public static string DataPathToAssetPath(string path) {
		if (Application.platform == RuntimePlatform.WindowsEditor)
		{
			// IndexOf gives -1 when the marker is absent, which makes Substring throw;
			// "C:\Proj\Assets\UI\a.mat" yields "Assets\UI\a.mat".
			return path.Substring(path.IndexOf("Assets\\"));				
		}
		else
		{
			return path.Substring(path.IndexOf("Assets/"));
		}
	}	
	
	public static string ResourcePathToAssetPath(string path) {		
		// "UI/x.mat" becomes "Assets/Resources/UI/x.mat", while a path already starting with
		// "Resources" only gains "Assets/".
		if (!path.StartsWith("Resources"))
		{
			if (Application.platform == RuntimePlatform.WindowsEditor)
			{
				path = "Resources\\" + path;				
			}
			else
			{
				path = "Resources/" + path;
			}
		}

		if (Application.platform == RuntimePlatform.WindowsEditor)
		{
			return "Assets\\" + path;
		}
		else
		{
			return "Assets/" + path;
		}
	}	
	
	public Material Load(string materialName, UIMaterialLoaderDefine.LoadCallbackDelegate callback, System.Object paramObj1, System.Object paramObj2 )
	{				
		// With the default folder "UI/AtlasNGUI/", name "Btn" loads "UI/AtlasNGUI/Btn", and the
		// result is null when no such material exists.
		Material mat = Resources.Load<Material>(UIMaterialLoaderDefine.RelativeDirInResources + materialName);
		return mat;
	}
	
	public void UnLoad(string materialName)
	{
		
	}
}
