/*
 * Unity component with only an empty constructor; it holds no state.
 */
using UnityEngine;

public class IxnefenPlugin : MonoBehaviour	{
  public IxnefenPlugin() {
  }
}
