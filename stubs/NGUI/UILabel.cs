// Stand-in for NGUI's text widget (UILabel).
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}
