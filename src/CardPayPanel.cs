using UnityEngine;

/// <summary>
/// The card payment panel that MIPayPanelManager shows and hides.
/// </summary>
public class CardPayPanel : MonoBehaviour
{
}
