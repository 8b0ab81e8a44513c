// Plain stand-in for DOTween's tweens (DG.Tweening: DOTween, Tween, Tweener, Sequence, TweenCallback;
// DG.Tweening.Core.TweenerCore; DG.Tweening.Plugins.Options as return types). A tween starts on the
// next frame (UnityEngine.Host.onFrame), waits out its delay if one is set, moves its value linearly
// to the end over its duration in Time.deltaTime steps, then calls OnComplete; a Sequence runs its
// parts in order, a joined part with the one before it. A tween (or Sequence) whose target is
// destroyed is dropped without OnComplete, and an error in a callback is logged, as in DOTween's safe
// mode. Host.onReset clears the tweens.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float duration;
        internal float delay;
        internal float elapsed;
        internal TweenCallback on_complete;
        internal bool complete;

        /// Moves the tween to the given seconds from its start; true once it has reached the end.
        internal abstract bool goTo(float time);

        internal virtual bool targetGone()
        {
            return false;
        }

        internal void finish()
        {
            complete = true;
            if (on_complete == null)
            {
                return;
            }
            try
            {
                on_complete();
            }
            catch (Exception e)
            {
                Debug.LogError("DOTween: an error inside a tween callback: " + e);
            }
        }
    }

    public abstract class Tweener : Tween
    {
    }

    public sealed class Sequence : Tween
    {
        List<Tween> parts = new List<Tween>();
        List<float> starts = new List<float>();
        internal float last_start;

        internal void add(Tween part, float start)
        {
            DOTween.running.Remove(part);
            parts.Add(part);
            starts.Add(start);
            last_start = start;
            duration = Math.Max(duration, start + part.duration);
        }

        internal override bool goTo(float time)
        {
            for (int i = 0; i < parts.Count; i++)
            {
                Tween part = parts[i];
                if (part.complete || time < starts[i])
                {
                    continue;
                }
                if (part.goTo(time - starts[i]))
                {
                    part.finish();
                }
            }
            return time >= duration;
        }

        /// A destroyed target in a part still to run drops the whole sequence.
        internal override bool targetGone()
        {
            for (int i = 0; i < parts.Count; i++)
            {
                if (!parts[i].complete && parts[i].targetGone())
                {
                    return true;
                }
            }
            return false;
        }
    }

    public static class DOTween
    {
        internal static List<Tween> running = new List<Tween>();

        static DOTween()
        {
            Host.onFrame += update;
            Host.onReset += () => running.Clear();
        }

        public static Sequence Sequence()
        {
            return play(new Sequence());
        }

        internal static T play<T>(T tween) where T : Tween
        {
            running.Add(tween);
            return tween;
        }

        static void update()
        {
            foreach (Tween tween in running.ToArray())
            {
                tween.elapsed += Time.deltaTime;
                if (tween.targetGone())
                {
                    running.Remove(tween);
                }
                else if (tween.elapsed >= tween.delay && tween.goTo(tween.elapsed - tween.delay))
                {
                    running.Remove(tween);
                    tween.finish();
                }
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        UnityEngine.Object target;
        Func<T1> getter;
        Action<T1> setter;
        T2 end_value;
        Func<T1, T2, float, T1> lerp;
        bool started;
        T1 start_value;

        internal TweenerCore(UnityEngine.Object target, Func<T1> getter, Action<T1> setter, T2 end_value, float duration, Func<T1, T2, float, T1> lerp)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end_value = end_value;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override bool targetGone()
        {
            return target == null;
        }

        /// The start value is read when the tween first moves.
        internal override bool goTo(float time)
        {
            if (!started)
            {
                start_value = getter();
                started = true;
            }
            float t = duration > 0f ? Math.Min(1f, time / duration) : 1f;
            setter(lerp(start_value, end_value, t));
            return time >= duration;
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions
    {
    }

    public struct FloatOptions
    {
    }

    public struct ColorOptions
    {
    }
}
