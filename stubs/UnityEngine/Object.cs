// Stand-in for the game engine (UnityEngine.Object): the base of every engine object.
// A destroyed object compares equal to null, as in the engine.
using System;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string m_Name = "";

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// This gives only the short type name, as Box (GameObject); Unity also names the
        /// namespace, as Box (UnityEngine.GameObject).
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        internal Object ShallowCopy() { Object copy = (Object)MemberwiseClone(); copy.destroyed = false; return copy; }

        public static Object Instantiate(Object original) { return Cloner.Instantiate(original); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original); }

        public static void Destroy(Object obj) { Engine.Destroy(obj, false); }

        public static void DestroyImmediate(Object obj) { Engine.Destroy(obj, true); }

        /// <summary>The object (a script's object) and the root that holds it outlive a scene load.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            // A child works here too and keeps its whole root; Unity keeps only root objects and
            // warns for a child.
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.keptOnLoad = true;
        }

        public static Object FindObjectOfType(Type type) { return Engine.FindObjectOfType(type); }

        public static T FindObjectOfType<T>() where T : Object { return (T)Engine.FindObjectOfType(typeof(T)); }

        public static Object[] FindObjectsOfType(Type type) { return Engine.FindObjectsOfType(type); }
    }
}
