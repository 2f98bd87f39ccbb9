using UnityEngine;

/// <summary>
/// Makes the NGUI children of the boxes that build themselves: a label, and a button with its
/// caption.
/// </summary>
public class UIFactory
{
    public static UILabel AddLabel(GameObject parent, string name, string text)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        UILabel label = go.AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    public static GameObject AddButton(GameObject parent, string name, string caption)
    {
        GameObject go = AddLabel(parent, name, caption).gameObject;
        go.AddComponent<UIButton>();
        return go;
    }
}
