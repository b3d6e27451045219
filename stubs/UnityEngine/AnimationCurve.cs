// Stand-in for Unity's AnimationCurve and Keyframe: a curve through keys, cubic Hermite between them, clamped outside them.
using System;

namespace UnityEngine
{
    /// <summary>One key of a curve: its time and value and the slopes coming in and going out.</summary>
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time; this.value = value; inTangent = 0f; outTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        /// <summary>The keys, sorted by time (serialized, so Instantiate copies them).</summary>
        [SerializeField]
        Keyframe[] m_Keys = new Keyframe[0];

        /// <summary>Stores a copy of the keys, sorted by time.</summary>
        public AnimationCurve(params Keyframe[] keys)
        {
            Keyframe[] copy = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
            Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
            m_Keys = copy;
        }

        /// <summary>
        /// The curve's value at time: the first key's value before it, the last key's after it, and
        /// between two keys the cubic Hermite spline through their values with the first key's out
        /// tangent and the second key's in tangent (an infinite tangent holds the first value).
        /// No keys give 0.
        /// </summary>
        public float Evaluate(float time)
        {
            Keyframe[] k = m_Keys;
            if (k == null || k.Length == 0) return 0f;
            if (k.Length == 1 || time <= k[0].time) return k[0].value;
            int last = k.Length - 1;
            if (time >= k[last].time) return k[last].value;
            int i = 0;
            while (i < last - 1 && time >= k[i + 1].time) i++;
            Keyframe a = k[i], b = k[i + 1];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (time - a.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
        }

        /// <summary>A straight line from (timeStart, valueStart) to (timeEnd, valueEnd).</summary>
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float span = timeEnd - timeStart;
            float slope = span == 0f ? 0f : (valueEnd - valueStart) / span;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        /// <summary>From (timeStart, valueStart) to (timeEnd, valueEnd), flat at both ends (smooth start and stop).</summary>
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }
}
