// Stand-in for UnityEngine.AnimationCurve (Unity engine, not rebuilt): the members the project's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        private List<Keyframe> m_Curve = new List<Keyframe>();

        public AnimationCurve() { }

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return m_Curve.ToArray(); }
            set
            {
                m_Curve = new List<Keyframe>(value ?? new Keyframe[0]);
                m_Curve.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length { get { return m_Curve.Count; } }

        public Keyframe this[int index] { get { return m_Curve[index]; } }

        // Returns the index of the new key, or -1 when a key already sits at that time.
        public int AddKey(Keyframe key)
        {
            int index = 0;
            while (index < m_Curve.Count && m_Curve[index].time < key.time) index++;
            if (index < m_Curve.Count && m_Curve[index].time == key.time) return -1;
            m_Curve.Insert(index, key);
            return index;
        }

        // The new key gets smooth tangents (Unity's spline slope: averaged, or towards the one neighbour).
        public int AddKey(float time, float value)
        {
            int index = AddKey(new Keyframe(time, value));
            if (index < 0 || m_Curve.Count < 2) return index;
            float slope;
            if (index == 0) slope = Slope(m_Curve[0], m_Curve[1]);
            else if (index == m_Curve.Count - 1) slope = Slope(m_Curve[index - 1], m_Curve[index]);
            else slope = 0.5f * Slope(m_Curve[index - 1], m_Curve[index]) + 0.5f * Slope(m_Curve[index], m_Curve[index + 1]);
            m_Curve[index] = new Keyframe(time, value, slope, slope);
            return index;
        }

        private static float Slope(Keyframe a, Keyframe b)
        {
            float dx = b.time - a.time;
            return dx != 0f ? (b.value - a.value) / dx : 0f;
        }

        // Hermite interpolation between keys; before the first and after the last key the end value holds.
        public float Evaluate(float time)
        {
            int count = m_Curve.Count;
            if (count == 0) return 0f;
            if (time <= m_Curve[0].time) return m_Curve[0].value;
            if (time >= m_Curve[count - 1].time) return m_Curve[count - 1].value;

            int i = 0;
            while (i < count - 2 && time >= m_Curve[i + 1].time) i++;
            Keyframe k0 = m_Curve[i];
            Keyframe k1 = m_Curve[i + 1];

            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;

            float dt = k1.time - k0.time;
            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }
    }
}
