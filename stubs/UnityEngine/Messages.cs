// Part of the game engine's stand-in: calls a script's message method (Awake, Update, ...) by
// name, private ones too, and logs what it throws, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string method, Type[] args)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                if (m != null) return m;
            }
            return null;
        }

        static MethodInfo Lookup(Type type, string method)
        {
            MethodInfo m;
            if (!cache.TryGetValue((type, method), out m))
                cache[(type, method)] = m = Find(type, method, Type.EmptyTypes);
            return m;
        }

        internal static void Send(Component c, string method)
        {
            MethodInfo m = Lookup(c.GetType(), method);
            if (m == null) return;
            object result = Invoke(c, m, null);
            // Any message method that returns IEnumerator runs as a coroutine here; Unity allows
            // this for Start but rejects it for Update.
            if (result is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
        }

        internal static object Invoke(Component c, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }
}
