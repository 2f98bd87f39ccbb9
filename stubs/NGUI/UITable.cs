// Stand-in for NGUI's table layout (UITable): its children are the objects under it.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
    public List<Transform> children
    {
        get
        {
            List<Transform> list = new List<Transform>();
            foreach (Transform child in transform) list.Add(child);
            return list;
        }
    }

    // Nothing is laid out on a screen that is not drawn.
    public void Reposition()
    {
    }
}
