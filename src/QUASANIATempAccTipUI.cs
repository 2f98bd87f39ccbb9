/*
 * Empty Unity component with no fields or behavior.
 */
using UnityEngine;

public class QUASANIATempAccTipUI : MonoBehaviour
{
}
