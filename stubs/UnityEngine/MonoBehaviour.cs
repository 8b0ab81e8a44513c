// Plain stand-in for UnityEngine.MonoBehaviour: the frame loop in Host calls its messages (Awake,
// OnEnable, Start, FixedUpdate, Update, OnDisable, OnDestroy, looked up by name on the most derived
// type); coroutines; Invoke / InvokeRepeating / CancelInvoke by method name.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool enabled_state;
        internal bool started;
        internal readonly List<Coroutine> running = new List<Coroutine>();

        /// Runs the routine at once up to its first yield; Unity refuses it on an inactive object.
        /// Called from another thread, the start is handed to the frame loop.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            if (!Host.on_main_thread())
            {
                Host.post(delegate { c.begin(); });
                return c;
            }
            if (!c.begin()) return null;
            return c;
        }

        /// Starts the coroutine method of this name.
        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Host.call(this, methodName));
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in running.ToArray()) c.stop();
        }

        public void Invoke(string methodName, float time)
        {
            Host.add_timer(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Host.add_timer(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Host.cancel_timers(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Host.cancel_timers(this, methodName);
        }
    }
}
