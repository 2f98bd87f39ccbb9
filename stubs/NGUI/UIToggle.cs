// Stand-in for NGUI's check box (UIToggle): a click flips its value.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public bool value;

    void OnClick()
    {
        value = !value;
    }
}
