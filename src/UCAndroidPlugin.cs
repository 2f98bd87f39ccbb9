/*
 * Empty Unity component with no fields or behavior.
 */
using UnityEngine;

public class UCAndroidPlugin : MonoBehaviour
{
}
