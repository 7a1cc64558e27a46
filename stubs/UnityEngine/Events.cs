// Stand-in for Unity's UnityEngine.Events: UnityAction<T> delegates and UnityEvent<T> listener lists.
// Instantiate copies an event with its listeners, re-pointed at the copies of objects inside the copied tree
// (standing in for the inspector-wired listeners Unity would copy).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> listeners = new List<Delegate>();

        protected void Add(Delegate listener)
        {
            if (listener != null)
            {
                listeners.Add(listener);
            }
        }

        internal UnityEventBase CopyFor(Dictionary<UnityEngine.Object, UnityEngine.Object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate d in listeners)
            {
                copy.listeners.Add(UnityEngine.Cloner.CopyDelegate(d, map));
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        /// <summary>
        /// Unlike Unity's UnityEvent, this stub has no RemoveListener or RemoveAllListeners.
        /// </summary>
        public void AddListener(UnityAction<T0> call)
        {
            Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in listeners.ToArray())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
