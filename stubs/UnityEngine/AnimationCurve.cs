// Plain stand-in for Unity's AnimationCurve: the curve runs straight from key to key (no tangents) and
// holds the first and last values outside them.
using System;

namespace UnityEngine
{
    public struct Keyframe
    {
        public Keyframe(float time, float value) : this()
        {
            this.time = time;
            this.value = value;
        }

        public float time { get; set; }

        public float value { get; set; }
    }

    public class AnimationCurve
    {
        private readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = (Keyframe[])keys.Clone();
            Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
        }

        /// The curve's value at time; 0 for a curve without keys.
        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe from = keys[i - 1];
                    Keyframe to = keys[i];
                    float part = (time - from.time) / (to.time - from.time);
                    return from.value + (to.value - from.value) * part;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
