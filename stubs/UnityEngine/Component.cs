// Stand-in for the game engine (UnityEngine.Component): what is attached to a GameObject.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }

        public Transform transform { get { return m_GameObject.transform; } }

        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }

        public T GetComponent<T>() where T : Component { return m_GameObject.GetComponent<T>(); }

        public Component GetComponentInChildren(Type type) { return m_GameObject.GetComponentInChildren(type); }

        public T GetComponentInChildren<T>() where T : Component { return m_GameObject.GetComponentInChildren<T>(); }

        /// <summary>
        /// A text value also reaches a bool or number method here, converted; Unity does no such
        /// conversion.
        /// </summary>
        public void SendMessage(string methodName, object value = null) { m_GameObject.SendMessage(methodName, value); }
    }
}
