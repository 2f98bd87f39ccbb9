// Stand-in for the game engine (UnityEngine.SerializeField): a private field that a scene or a
// prefab keeps, so that Instantiate copies it.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
