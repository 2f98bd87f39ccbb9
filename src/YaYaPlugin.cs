/*
 * Declares a MonoBehaviour with no members of its own.
 */
using UnityEngine;
using LitJson;

public class YaYaPlugin : MonoBehaviour {
}
