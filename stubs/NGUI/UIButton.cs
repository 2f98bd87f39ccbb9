// Stand-in for NGUI's button (UIButton), with the value a caller may hang on it.
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public object Data;
}
