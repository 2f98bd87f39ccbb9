/*
 * Declares a Unity component with no members, so it adds no behavior.
 */
using UnityEngine;

/// <summary>
/// Deriving from MonoBehaviour lets it be attached to a GameObject.
/// </summary>
public class StoreKitGUIManager: MonoBehaviour 
{
}
