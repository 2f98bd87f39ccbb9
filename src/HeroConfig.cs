using UnityEngine;

/// <summary>
/// 从.MonoBehaviour继承
/// </summary>
public class HeroConfig : MonoBehaviour{
}
