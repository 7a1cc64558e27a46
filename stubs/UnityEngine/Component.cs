// Stand-in for Unity's UnityEngine.Component and UnityEngine.Behaviour: what is attached to a GameObject, and the
// enabled flag of behaviours. Also holds the life-cycle state the stand-in engine keeps for each component.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject owner;

        // Life-cycle state kept by the stand-in engine.
        internal bool awakeBegun;
        internal bool awakeDone;
        internal bool enabledSent;
        internal bool started;

        internal void Attach(GameObject go)
        {
            owner = go;
        }

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        // Whether this component counts as enabled (Behaviour.enabled; always for plain components).
        internal virtual bool EnabledFlag
        {
            get { return true; }
        }

        // Hooks for the stand-in's own components (no Unity messages): woken, enabled, disabled.
        internal virtual void EngineAwake()
        {
        }

        internal virtual void EngineEnable()
        {
        }

        internal virtual void EngineDisable()
        {
        }

        #region GetComponent forwarding

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return owner.GetComponentsInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            return owner.GetComponentInParent<T>();
        }

        #endregion
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                Engine.RefreshComponent(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && gameObject.activeInHierarchy; }
        }

        internal override bool EnabledFlag
        {
            get { return m_Enabled; }
        }
    }
}
