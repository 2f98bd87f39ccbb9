// Stand-in for NGUI's sprite widget (UISprite).
using UnityEngine;

public class UISprite : MonoBehaviour
{
    public string spriteName = "";
}
