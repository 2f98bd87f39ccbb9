// Part of the game engine's stand-in: Object.Instantiate. A GameObject is cloned with its
// children and scripts; the clone's scripts get the fields a scene keeps (public or
// [SerializeField]), and references into the original point into the clone. The clone is in the
// scene: its scripts wake when the whole clone is built.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        internal static Object Instantiate(Object original)
        {
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = go ?? comp.gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = Copy(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            Engine.Trace("[engine] instantiate " + source.name);
            if (clone.activeInHierarchy) Engine.ActiveChanged(clone, true);
            return go != null ? clone : map[comp];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name);
            clone.SetActive(source.activeSelf);
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
                if (!(c is Transform)) map[c] = clone.AddComponentQuiet(c.GetType());
            foreach (Transform child in source.transform.children)
                Copy(child.gameObject, map).transform.parent = clone.transform;
            return clone;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool kept = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (!kept || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    // Values are assigned as they are, so the original and the clone share the
                    // same lists, arrays and other plain objects, and fields of types Unity
                    // doesn't serialize, such as dictionaries, are copied too. Unity gives the
                    // clone its own copies of serialized data and leaves other fields at the new
                    // script's initial values.
                    object value = f.GetValue(from);
                    Object mapped;
                    if (value is Object && map.TryGetValue((Object)value, out mapped)) value = mapped;
                    f.SetValue(to, value);
                }
            }
            Behaviour b = from as Behaviour;
            if (b != null) ((Behaviour)to).enabled = b.enabled;
        }
    }
}
