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

        public AnimationCurve(params Keyframe[] keys)
        {
            m_Curve = new List<Keyframe>(keys);
            m_Curve.Sort((a, b) => a.time.CompareTo(b.time));
        }

        // Hermite interpolation between keys (their tangents are flat); before the first and after the last key the end value holds.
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

            float dt = k1.time - k0.time;
            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h01 = -2f * s3 + 3f * s2;
            return h00 * k0.value + h01 * k1.value;
        }
    }
}
