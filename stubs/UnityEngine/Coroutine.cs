// Plain stand-in for Unity's coroutine types: YieldInstruction, CustomYieldInstruction,
// WaitForSeconds (game time, so Time.timeScale counts), WaitUntil, Coroutine and AsyncOperation.
// A Coroutine steps its IEnumerator and waits on what it yields; Host resumes it every frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>
    /// Unlike Unity's, this is not an IEnumerator whose MoveNext returns keepWaiting; a Coroutine
    /// here reads keepWaiting directly instead.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    /// Scene loads and web requests; isDone turns true when the work is over.
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float progress_value;

        public AsyncOperation()
        {
            allowSceneActivation = true;
        }

        public bool isDone
        {
            get { return is_done(); }
        }

        internal virtual bool is_done()
        {
            return done;
        }

        public float progress
        {
            get { return is_done() ? 1f : progress_value; }
        }

        /// <summary>
        /// Kept but never read here: isDone and progress do not depend on it, unlike Unity, where a
        /// scene load with allowSceneActivation false stops near 0.9 progress and does not finish.
        /// </summary>
        public bool allowSceneActivation { get; set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool finished;
        readonly List<Coroutine> waiters = new List<Coroutine>();
        int yield_frame;
        bool wait_frame;
        float resume_time = float.MinValue;
        Coroutine wait_child;
        CustomYieldInstruction wait_custom;
        AsyncOperation wait_operation;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool begin()
        {
            if (finished) return false;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                finished = true;
                return false;
            }
            owner.running.Add(this);
            Host.coroutines.Add(this);
            step();
            return true;
        }

        /// Whether what it waits on is over (checked once per frame, after Update).
        internal bool ready()
        {
            if (yield_frame >= Host.frame) return false;
            if (!ReferenceEquals(wait_child, null)) return wait_child.finished;
            if (!ReferenceEquals(wait_custom, null)) return !wait_custom.keepWaiting;
            if (!ReferenceEquals(wait_operation, null)) return wait_operation.isDone;
            if (wait_frame) return true;
            return Time.time >= resume_time;
        }

        internal void step()
        {
            object current;
            try
            {
                if (!routine.MoveNext())
                {
                    finish();
                    return;
                }
                current = routine.Current;
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                finish();
                return;
            }
            if (finished) return;
            yield_frame = Host.frame;
            wait_frame = false;
            wait_child = null;
            wait_custom = null;
            wait_operation = null;
            IEnumerator nested = current as IEnumerator;
            if (current is WaitForSeconds) resume_time = Time.time + ((WaitForSeconds)current).seconds;
            else if (current is CustomYieldInstruction) wait_custom = (CustomYieldInstruction)current;
            else if (current is AsyncOperation) wait_operation = (AsyncOperation)current;
            else if (current is Coroutine) wait_on((Coroutine)current);
            else if (nested != null)
            {
                Coroutine child = new Coroutine(owner, nested);
                if (child.begin()) wait_on(child);
                else wait_frame = true;
            }
            else wait_frame = true;
        }

        void wait_on(Coroutine child)
        {
            if (child.finished) wait_frame = true;
            else
            {
                wait_child = child;
                child.waiters.Add(this);
            }
        }

        void finish()
        {
            stop();
            foreach (Coroutine w in waiters.ToArray())
            {
                if (!w.finished && ReferenceEquals(w.wait_child, this))
                {
                    w.wait_child = null;
                    w.step();
                }
            }
        }

        internal void stop()
        {
            finished = true;
            owner.running.Remove(this);
            Host.coroutines.Remove(this);
        }
    }
}
