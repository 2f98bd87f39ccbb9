/*
 * Declares resource loading in two styles: synchronous Load calls that return an Object, and
 * asynchronous ones that return an AsyncWork and also take an RSLoadCallbackDelegate, whose
 * signature carries both caller-supplied param objects and an error string.
 * ResourceManager.Instance holds the shared implementation and stays null until assigned.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IResourceManager
{
	
	Object Load (string bundleName, string assetName);
	
	Object Load (string assetName);

	/// <summary>
	/// The callback signature has matching paramObj1 and paramObj2 slots; dependBundleList defaults
	/// to null when omitted.
	/// </summary>
	AsyncWork Load (string bundleName, string resourceName, ResourceManager.RSLoadCallbackDelegate callback, object paramObj1 = null, object paramObj2 = null, List<string> dependBundleList = null);

	AsyncWork Load (string bundleName, string resourceName, System.Type type, ResourceManager.RSLoadCallbackDelegate callback, object paramObj1 = null, object paramObj2 = null, List<string> dependBundleList = null);

	Object GetResource (string bundleName, string resourceName);
	
	void UnLoad (string bundleName, string resourceName);

	void UnLoad (string bundleName, string resourceName, System.Type resourceType);

	void UnloadDependBundle (string bundleName);

}

public class ResourceManager
{
	
	public delegate void RSLoadCallbackDelegate (string bundleName, string resourceName, Object obj, object paramObj1, object paramObj2, string error);
	
	private static IResourceManager m_Instance = null;
	public static IResourceManager Instance
	{
		set{
			m_Instance = value;
		}
		get{
			return m_Instance;
		}
	}	
}
