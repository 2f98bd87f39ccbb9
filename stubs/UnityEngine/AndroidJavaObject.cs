// Stand-in for the game engine's bridge to Java (UnityEngine.AndroidJavaObject/AndroidJavaClass).
// A Java class name is dispatched to the C# stand-in of the phone that plays it (namespace Phone);
// fields and methods are found by name and argument count, Java objects come back wrapped.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>
        {
            { "com.unity3d.player.UnityPlayer", typeof(Phone.UnityPlayer) },
            { "cn.ralvotra.plugin.RalvotraPlugin", typeof(Phone.RalvotraPlugin) },
            { "com.tstore.dev.sg.AdTstoreTnk", typeof(Phone.AdTstoreTnk) },
        };

        protected readonly Type type;
        protected readonly object target;

        internal AndroidJavaObject(object target)
        {
            this.target = target;
            type = target.GetType();
        }

        protected AndroidJavaObject(string className, bool isClass)
        {
            // An unlisted class name fails here with a plain Exception carrying the Java message,
            // where Unity throws AndroidJavaException; only the classes in the table above can be
            // made.
            if (!classes.TryGetValue(className, out type)) throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        public AndroidJavaObject(string className, params object[] args) : this(className, false)
        {
            target = Activator.CreateInstance(type, args);
        }

        internal static AndroidJavaObject Create(string className) { return new AndroidJavaObject(className); }

        static object Wrap(object value, Type wanted)
        {
            if (value == null || !typeof(AndroidJavaObject).IsAssignableFrom(wanted)) return value;
            return value as AndroidJavaObject ?? new AndroidJavaObject(value);
        }

        protected object Invoke(object on, BindingFlags flags, string methodName, object[] args, Type wanted)
        {
            // A method is picked by its name and argument count alone, so the first of several
            // same-sized overloads wins, where Unity matches the JNI signature built from the
            // arguments' types.
            MethodInfo m = type.GetMethods(flags | BindingFlags.Public).FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            if (m == null) throw new Exception("java.lang.NoSuchMethodError: " + type.Name + "." + methodName);
            return Wrap(m.Invoke(on, args), wanted);
        }

        protected object Read(object on, BindingFlags flags, string fieldName, Type wanted)
        {
            FieldInfo f = type.GetField(fieldName, flags | BindingFlags.Public);
            PropertyInfo p = f == null ? type.GetProperty(fieldName, flags | BindingFlags.Public) : null;
            if (f == null && p == null) throw new Exception("java.lang.NoSuchFieldError: " + type.Name + "." + fieldName);
            return Wrap(f != null ? f.GetValue(on) : p.GetValue(on), wanted);
        }

        public void Call(string methodName, params object[] args) { Invoke(target, BindingFlags.Instance, methodName, args, typeof(void)); }

        public T Call<T>(string methodName, params object[] args) { return (T)Invoke(target, BindingFlags.Instance, methodName, args, typeof(T)); }

        public T Get<T>(string fieldName) { return (T)Read(target, BindingFlags.Instance, fieldName, typeof(T)); }

        /// <summary>
        /// Does nothing, where Unity releases the Java reference it holds.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }

        public T CallStatic<T>(string methodName, params object[] args) { return (T)Invoke(null, BindingFlags.Static, methodName, args, typeof(T)); }

        public T GetStatic<T>(string fieldName) { return (T)Read(null, BindingFlags.Static, fieldName, typeof(T)); }
    }
}
