using UnityEngine;

/// <summary>
/// Loads the UI's materials by name; UIMaterialLoaderDefine hands out the one in use.
/// </summary>
public interface IUIMaterialLoader
{
	Material Load(string materialName, UIMaterialLoaderDefine.LoadCallbackDelegate callback, System.Object paramObj1, System.Object paramObj2);

	void UnLoad(string materialName);
}
