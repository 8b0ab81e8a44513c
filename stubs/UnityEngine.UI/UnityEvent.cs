// Plain stand-in for Unity's UnityEngine.Events (UnityAction, UnityEventBase, UnityEvent, UnityEvent<T0>):
// real listener lists; Invoke calls the listeners present when it starts, in the order they were added.
// Listeners added at run time belong to the event object itself, so a copy made by Instantiate starts
// without them (Unity copies only the listeners saved with a scene or prefab, and none are here).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        static ConditionalWeakTable<UnityEventBase, List<Delegate>> listeners = new ConditionalWeakTable<UnityEventBase, List<Delegate>>();

        protected List<Delegate> calls
        {
            get { return listeners.GetOrCreateValue(this); }
        }

        public void RemoveAllListeners()
        {
            calls.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void Invoke()
        {
            foreach (Delegate call in calls.ToArray())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in calls.ToArray())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
