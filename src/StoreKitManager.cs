/*
 * Declares a Unity component with no fields or methods, so it holds no state and does nothing.
 */
using UnityEngine;

/// <summary>
/// Deriving from MonoBehaviour lets it be attached to a GameObject.
/// </summary>
public class StoreKitManager: MonoBehaviour 
{
}
