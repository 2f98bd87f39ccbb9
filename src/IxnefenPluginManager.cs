/*
 * Unity component whose only member is an empty public constructor.
 */
using UnityEngine;

public class IxnefenPluginManager : MonoBehaviour
{
		

    public IxnefenPluginManager()
    {
    }

    
}
