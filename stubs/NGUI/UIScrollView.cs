// Stand-in for NGUI's scroll view (UIScrollView); nothing is drawn, so nothing scrolls.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public void ResetPosition()
    {
    }
}
