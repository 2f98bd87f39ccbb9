/*
 * Declares a MonoBehaviour component that adds no members of its own.
 */
using UnityEngine;
using LitJson;

public class AndroidOppoPlugin : MonoBehaviour {
    
}
