// Stand-in for the game engine (UnityEngine.GameObject). A GameObject is in the scene unless it
// is an asset (a prefab out of a bundle): an asset's scripts get no Awake or Start, and Find and
// FindObjectOfType don't see it. Scripts added to an inactive object wake when it is activated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool isAsset;
        internal bool keptOnLoad;
        bool m_Active = true;
        readonly Transform m_Transform;

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            m_Transform = new Transform();
            Attach(m_Transform);
            if (!asset) Engine.objects.Add(this);
        }

        public Transform transform { get { return m_Transform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_Active; } }

        public bool activeInHierarchy
        {
            get { return m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal bool inScene { get { return !isAsset && !destroyed; } }

        // A root that holds an object kept by DontDestroyOnLoad outlives a scene load.
        internal bool HoldsKept() { return keptOnLoad || transform.children.Exists(c => c.gameObject.HoldsKept()); }

        void Attach(Component c)
        {
            c.m_GameObject = this;
            components.Add(c);
        }

        // Adds without waking, as when a scene or a clone is being put together.
        internal Component AddComponentQuiet(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (inScene && c is MonoBehaviour) Engine.behaviours.Add((MonoBehaviour)c);
            return c;
        }

        public Component AddComponent(Type type)
        {
            Component c = AddComponentQuiet(type);
            if (inScene && activeInHierarchy && c is Behaviour) Engine.Wake((Behaviour)c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type) { return components.Find(type.IsInstanceOfType); }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public Component[] GetComponents(Type type) { return components.FindAll(type.IsInstanceOfType).ToArray(); }

        public Component GetComponentInChildren(Type type)
        {
            if (!activeInHierarchy) return null;
            Component c = GetComponent(type);
            if (c != null) return c;
            foreach (Transform child in transform.children)
            {
                c = child.gameObject.GetComponentInChildren(type);
                if (c != null) return c;
            }
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            if (inScene && was != activeInHierarchy) Engine.ActiveChanged(this, !was);
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (Transform child in transform.children) child.gameObject.SetActiveRecursively(state);
            SetActive(state);
        }

        static readonly Type[] fromText = { typeof(bool), typeof(int), typeof(long), typeof(float) };

        /// <summary>
        /// Calls the method of that name, private ones too, on every script of the object. A text
        /// also reaches a method that takes a bool or a number, converted.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool answered = false;
            Type[] args = new[] { value == null ? typeof(string) : value.GetType() };
            foreach (Component c in components.ToArray())
            {
                object arg = value;
                System.Reflection.MethodInfo m = Messages.Find(c.GetType(), methodName, args);
                for (int i = 0; m == null && value is string && i < fromText.Length; i++)
                {
                    m = Messages.Find(c.GetType(), methodName, new[] { fromText[i] });
                    if (m != null) arg = Convert.ChangeType(value, fromText[i], System.Globalization.CultureInfo.InvariantCulture);
                }
                m = m ?? Messages.Find(c.GetType(), methodName, Type.EmptyTypes);
                if (m == null) continue;
                answered = true;
                Messages.Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            if (!answered) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        string path { get { return transform.parent == null ? name : transform.parent.gameObject.path + "/" + name; } }

        /// <summary>An active object by name, or by the end of its path ("Parent/Child").</summary>
        public static GameObject Find(string name)
        {
            return Engine.objects.Find(go => !go.destroyed && go.activeInHierarchy && (go.name == name || name.Contains("/") && ("/" + go.path).EndsWith("/" + name.TrimStart('/'))));
        }
    }
}
