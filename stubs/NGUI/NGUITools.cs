// Stand-in for NGUI's helpers (NGUITools).
using UnityEngine;

public static class NGUITools
{
    /// <summary>Instantiates the prefab under the parent, at its origin.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        return go;
    }
}
