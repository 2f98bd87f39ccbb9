/*
 * Loads the packs listed in an XML node list one after another through AssetManager and reports
 * progress until all of them are loaded. StartLoad parses the list with AssetsLoader.LoadAssetsXML
 * and starts the Load coroutine. Load waits for each node's declared dependencies, plus the
 * previous node's pack, before calling _Load, which picks the file extension and the AssetManager
 * call from the node's type. LateUpdate polls AssetManager every frame to count loaded packs,
 * feeds OnLoadProgress, and raises OnLoadCompletted once. StartLoad must run before OnLoadProgress
 * is set, because assets stays null until then.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// 资源管理器
/// </summary>
public class PackLoader : MonoBehaviour
{
	//资源类型扩展名
	private const string EXTEND_PLAYER = ".unity3d";
	private const string EXTEND_ASSET_BUNDLE = ".assetbundle";

	#region 变量
	private String downloadRoot = "";//文件下载路径
	private AssetsLoader assets = null;
	public delegate void OnLoadComplettedDelegate();
	public delegate void OnLoadFailedDelegate();
	public delegate void OnLoadProgressDelegate(float progress, int nCompleteCount, int nTotal);

	public OnLoadComplettedDelegate OnLoadCompletted = null;
	public OnLoadFailedDelegate OnLoadFailed = null;
	public OnLoadProgressDelegate OnLoadProgress = null;

	/// <summary>
	/// Stops the per-frame polling and makes OnLoadCompletted fire only once per load; Load resets
	/// it. Completion is only detected while OnLoadProgress is non-null.
	/// </summary>
	private bool LoadAlreadyCompletted = false;
	#endregion
	public void StartLoad(String urlRoot, String xmlPath)
	{
		downloadRoot = urlRoot;
		assets = AssetsLoader.LoadAssetsXML(xmlPath);
		StartCoroutine(Load());
	}
	
	void LateUpdate()
	{
		if (OnLoadProgress != null&&!LoadAlreadyCompletted)
		{

			int nComplate = 0;
			// With an empty node list both counts are 0, so progress becomes 0/0 (NaN) and
			// completion fires on the first frame.
			int nAll = assets.AllNode.Count;
			foreach (NodeData node in assets.AllNode)
			{
				if (AssetManager.Instance.CheckBundleLoaded(node.PackName))
				{
					nComplate++;
				}
			}

			// Example: 3 of 4 packs loaded gives progress 0.75 with counts 3 and 4.
			OnLoadProgress(((float)nComplate)/((float)nAll), nComplate, nAll);

			if (nComplate == nAll)
			{
				LoadAlreadyCompletted = true;
				if(OnLoadCompletted != null)
					OnLoadCompletted();
			}
		}
	}

	IEnumerator Load()
	{
		LoadAlreadyCompletted = false;
		NodeData lastNode = null;

		foreach (NodeData node in assets.AllNode)
		{
			string sDepends = "";
			if (!String.IsNullOrEmpty(node.Depends))
			{
				sDepends = node.Depends;
			}
            if (lastNode != null)
            {
                // Chaining the previous pack makes loading strictly sequential. Example: Depends
                // "a,b" with previous pack "c" becomes "a,b,c"; no Depends gives just "c".
                sDepends = string.IsNullOrEmpty(sDepends) ? lastNode.PackName : sDepends + "," + lastNode.PackName;
            }
			if (!String.IsNullOrEmpty(sDepends))
			{
				string[] dependPaths = sDepends.Split(Convert.ToChar(","));

				for (int i = 0; i < dependPaths.Length; ++i)
				{
					// Empty entries, such as those from a trailing comma, are skipped. The
					// coroutine re-checks once per frame, so a dependency that never loads keeps
					// every later node waiting.
					while (dependPaths[i] != "" && !AssetManager.Instance.CheckBundleLoaded(dependPaths[i]))
					{

						yield return null;
					}
				}
			}
			_Load(node);
			lastNode = node;
		}
	}

	void _Load(NodeData node)
	{
		// Type is matched case-sensitively. A node of any other type starts no load, yet it still
		// becomes lastNode.
		if (node.Type.Equals("Player"))
		{
			LocalLog("LoadScene: " + node.PackName);
			String url = AssetManager.Instance.DetectBundleUrl(node.PackName + EXTEND_PLAYER);
			if (url != null)
			{
				AssetManager.Instance.LoadBundleAsync(node.PackName, url, true);
			}
			else
			{
				Debug.LogError("We can't found " + node.PackName + EXTEND_PLAYER);
				// The failure callback does not stop Load, but the next node then waits on this
				// pack, which was never requested.
				if (OnLoadFailed != null)
					OnLoadFailed();
			}
			LocalLog("End LoadScene: " + node.PackName);
		}
		else if (node.Type.Equals("Bundle"))
		{
			LocalLog("LoadAssetBundle: " + node.PackName);
			String url = AssetManager.Instance.DetectBundleUrl(node.PackName + EXTEND_ASSET_BUNDLE);
			if (url != null)
			{
				AssetManager.Instance.LoadBundleAsync(node.PackName, url, true);
			}
			else
			{
				Debug.LogError("We can't found " + node.PackName + EXTEND_ASSET_BUNDLE);
				if (OnLoadFailed != null)
					OnLoadFailed();
			}
			LocalLog("End LoadAssetBundle: " + node.PackName);
		}
		else if (node.Type.Equals("Asset"))
		{
			string asset = node.PackName;
		    // Names ending in ".txt" are requested unchanged, and any other name gets the bundle
		    // extension. Example: "cfg.txt" stays "cfg.txt", while "ui" becomes "ui.assetbundle".
		    if (!node.PackName.EndsWith(".txt", StringComparison.Ordinal))
		    {
		        asset += EXTEND_ASSET_BUNDLE;
		    }
		    String url = AssetManager.Instance.DetectBundleUrl(asset);
			if (url != null)
			{
				AssetManager.Instance.LoadAssetAsync(url);
			}
			else
			{
				Debug.LogError("We can't found " + asset);
				if (OnLoadFailed != null)
					OnLoadFailed();
			}
		}
		else if (node.Type.Equals("Assembly"))
		{
			LocalLog("LoadAssembly: " + node.PackName);
			String url = AssetManager.Instance.DetectBundleUrl(node.PackName + EXTEND_ASSET_BUNDLE);
			if (url != null)
			{
				AssetManager.Instance.LoadAssemblyAsync(node.PackName, url);
			}
			else
			{
				Debug.LogError("We can't found " + node.PackName + EXTEND_ASSET_BUNDLE);
				if (OnLoadFailed != null)
					OnLoadFailed();
			}
			LocalLog("End LoadAssembly: " + node.PackName);
		}
	}

	void LocalLogError(String msg)
	{
	}

	void LocalLog(String msg)
	{
		Debug.Log(msg);
	}
}
