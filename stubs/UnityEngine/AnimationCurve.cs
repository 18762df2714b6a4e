/* Stand-in for the engine's AnimationCurve: keyframes with tangents, evaluated by Hermite
   interpolation and clamped at the ends. */
using System;

namespace UnityEngine
{
    [Serializable]
    public sealed class AnimationCurve
    {
        Keyframe[] keyframes;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return (Keyframe[])keyframes.Clone(); }
            set
            {
                keyframes = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(keyframes, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public float Evaluate(float time)
        {
            if (keyframes.Length == 0)
            {
                return 0f;
            }
            if (time <= keyframes[0].time)
            {
                return keyframes[0].value;
            }
            Keyframe last = keyframes[keyframes.Length - 1];
            if (time >= last.time)
            {
                return last.value;
            }
            int i = 1;
            while (keyframes[i].time < time)
            {
                i++;
            }
            Keyframe a = keyframes[i - 1];
            Keyframe b = keyframes[i];
            float span = b.time - a.time;
            if (span <= 0f)
            {
                return b.value;
            }
            float t = (time - a.time) / span;
            float t2 = t * t;
            float t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * a.value
                + (t3 - 2f * t2 + t) * a.outTangent * span
                + (-2f * t3 + 3f * t2) * b.value
                + (t3 - t2) * b.inTangent * span;
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0f;
            outTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }

        public float time { get; set; }

        public float value { get; set; }

        public float inTangent { get; set; }

        public float outTangent { get; set; }
    }
}
