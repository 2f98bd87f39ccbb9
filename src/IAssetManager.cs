using UnityEngine;

/// <summary>
/// Bundle loading contract; a bundle must be loaded before GetResource or Contains can find its
/// assets.
/// </summary>
public interface IAssetManager {
	
	bool CheckBundleLoaded (string bundleName);
	
	AsyncWork LoadBundleAsync (string bundleName, string bundleUrl, bool isStatic = false);
	
	AsyncWork LoadAssetAsync (string name);

	AsyncWork LoadAssemblyAsync (string assemblyName, string assemblyUrl);

	void SetUpdateServerUrl (string url);

	string DetectBundleUrl (string bundleFileName);

	bool Contains (string bundleName, string fullAssetName);

	Object GetAsset (string assetName);

	Object GetResource (string bundleName, string fullAssetName);

	Object GetResource (string bundleName, string fullAssetName, System.Type type);

	void SetStreamingFileList(string text);

	bool UnloadBundle(string bundleName, bool forceUnload = false);
}

/// <summary>
/// Static access point; Instance stays null until some startup code assigns it, so callers must not
/// use it earlier.
/// </summary>
public class AssetManager 
{
	private static IAssetManager m_Instance = null;
	public static IAssetManager Instance
	{
		set{
			m_Instance = value;
		}
		get{
			return m_Instance;
		}
	}
}

/// <summary>
/// A coroutine can yield on a load and resume when isDone is true: the engine runs a yielded
/// IEnumerator as a nested coroutine, which keeps waiting while MoveNext is true.
/// </summary>
public abstract class AsyncWork : YieldInstruction, System.Collections.IEnumerator {
    public abstract bool isDone { get; }
    public abstract float progress { get; }

    public object Current { get { return null; } }

    public bool MoveNext() { return !isDone; }

    public void Reset() { }
}
