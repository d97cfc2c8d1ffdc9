// Stands in for Unity's AnimationCurve and Keyframe: a curve through keys, each with a
// time, a value and in/out tangents, evaluated by cubic Hermite interpolation between keys
// and clamped to the first/last value outside the keyed range.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Keys here hold only a time, a value and two tangents. Unity's Keyframe also has inWeight,
    /// outWeight and weightedMode, and Unity can evaluate weighted tangents, which this stub
    /// cannot.
    /// </summary>
    [Serializable]
    public struct Keyframe
    {
        private float m_Time;
        private float m_Value;
        private float m_InTangent;
        private float m_OutTangent;

        public Keyframe(float time, float value)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = 0f;
            m_OutTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = inTangent;
            m_OutTangent = outTangent;
        }

        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
        public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
        public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
    }

    [Serializable]
    public class AnimationCurve
    {
        private Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public AnimationCurve()
        {
            m_Keys = new Keyframe[0];
        }

        // Returns a copy; assigning replaces all keys (kept sorted by time).
        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Keys.Clone(); }
            set
            {
                Keyframe[] copy = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                float[] times = new float[copy.Length];
                for (int i = 0; i < copy.Length; i++)
                    times[i] = copy[i].time;
                // Stable sort by time.
                int[] order = new int[copy.Length];
                for (int i = 0; i < order.Length; i++)
                    order[i] = i;
                Array.Sort(order, (p, q) => times[p] != times[q] ? times[p].CompareTo(times[q]) : p.CompareTo(q));
                m_Keys = new Keyframe[copy.Length];
                for (int i = 0; i < order.Length; i++)
                    m_Keys[i] = copy[order[i]];
            }
        }

        public float Evaluate(float time)
        {
            int n = m_Keys.Length;
            if (n == 0)
                return 0f;
            // Before the first key and after the last, the value is always clamped here. Unity
            // clamps only by default, since its preWrapMode and postWrapMode can also loop or
            // ping-pong the curve.
            if (n == 1 || time <= m_Keys[0].time)
                return m_Keys[0].value;
            if (time >= m_Keys[n - 1].time)
                return m_Keys[n - 1].value;

            // Last key with key.time <= time.
            int lo = 0;
            int hi = n - 1;
            while (hi - lo > 1)
            {
                int mid = (lo + hi) / 2;
                if (m_Keys[mid].time <= time)
                    lo = mid;
                else
                    hi = mid;
            }
            return HermiteSegment(m_Keys[lo], m_Keys[hi], time);
        }

        private static float HermiteSegment(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
            if (dt <= 0f)
                return k1.value;
            // An infinite tangent makes the segment a constant step.
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
                return k0.value;

            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float m0 = k0.outTangent * dt;
            float m1 = k1.inTangent * dt;

            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * m0 + h01 * k1.value + h11 * m1;
        }

        // Ease in and out from (timeStart, valueStart) to (timeEnd, valueEnd): flat tangents.
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, 0f, 0f),
                new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }
}
