// Stand-in for the game engine (UnityEngine.Behaviour): a component that can be enabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool m_Enabled = true;
        internal bool awakened;
        internal bool started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (awakened && gameObject.activeInHierarchy)
                    Messages.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }
}
