// Stand-in for Unity's UnityEngine.GameObject: a named node of the scene tree holding components, with an active flag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;
        private Transform ownTransform;

        // Part of a prefab asset: never woken, not a scene root, not found by FindObjectOfType.
        internal bool isAsset;
        // Root kept across scene loads (DontDestroyOnLoad).
        internal bool keptOnLoad;

        public GameObject(string name)
        {
            this.name = name;
            isAsset = Engine.CreatingAssets;
            ownTransform = new Transform();
            ownTransform.Attach(this);
            components.Add(ownTransform);
            Engine.AddRoot(this);
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any string is accepted as a tag in this stub, whereas Unity reports an error when a tag
        /// is set that is not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        #region Activity

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = ownTransform.parent;
                return active && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            active = value;
            Engine.Refresh(this);
        }

        #endregion

        #region Components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (Type required in RequiredTypes(componentType))
            {
                if (GetComponent(required) == null)
                {
                    AddComponent(required);
                }
            }
            Component c = AddComponentRaw(componentType);
            Engine.Refresh(this);
            return c;
        }

        // Creates and attaches a component without waking it or honouring [RequireComponent] (used by Instantiate).
        internal Component AddComponentRaw(Type componentType)
        {
            if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                throw new ArgumentException("AddComponent: " + componentType + " is not a concrete component type");
            }
            if (componentType == typeof(Transform))
            {
                return ownTransform;
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.Attach(this);
            components.Add(c);
            Engine.Register(c);
            return c;
        }

        private static IEnumerable<Type> RequiredTypes(Type componentType)
        {
            for (Type t = componentType; t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), false))
                {
                    foreach (Type required in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    {
                        if (required != null)
                        {
                            yield return required;
                        }
                    }
                }
            }
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Collect(this, type, true, includeInactive, found);
            return found.Count > 0 ? found[0] : null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(this, typeof(T), true, includeInactive, found);
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = ownTransform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    Component c = t.gameObject.GetComponent(type);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        private static void Collect<T>(GameObject go, Type type, bool recurse, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components)
            {
                if (type.IsInstanceOfType(c))
                {
                    found.Add((T)(object)c);
                }
            }
            if (recurse)
            {
                foreach (Transform child in go.ownTransform.children)
                {
                    Collect(child.gameObject, type, true, includeInactive, found);
                }
            }
        }

        #endregion
    }
}
