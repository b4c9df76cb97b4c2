// Stand-in for Unity's AnimationCurve, Keyframe, WeightedMode and WrapMode (math); written for this project, not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>How time outside a curve's key range (or a clip's length) is treated.</summary>
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8,
    }

    /// <summary>Which tangent weights of a key are used (None: both 1/3, giving a plain Hermite segment).</summary>
    public enum WeightedMode
    {
        None = 0,
        In = 1,
        Out = 2,
        Both = 3,
    }

    /// <summary>
    /// One key of an AnimationCurve: a value at a time with incoming and outgoing slopes (value per
    /// second). An infinite slope makes the segment constant (a step).
    /// </summary>
    [Serializable]
    public struct Keyframe
    {
        private const float DefaultWeight = 1f / 3f;

        public float time;
        public float value;
        public float inTangent;
        public float outTangent;
        public float inWeight;
        public float outWeight;
        public WeightedMode weightedMode;

        public Keyframe(float time, float value)
            : this(time, value, 0f, 0f, DefaultWeight, DefaultWeight)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
            : this(time, value, inTangent, outTangent, DefaultWeight, DefaultWeight)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent, float inWeight, float outWeight)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
            this.inWeight = inWeight;
            this.outWeight = outWeight;
            weightedMode = WeightedMode.None;
        }
    }

    /// <summary>
    /// A curve through keyframes: between two keys the value follows a cubic Hermite segment
    /// built from the keys' values and tangents (a cubic Bezier when weighted tangents are on).
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] m_Keys;
        [SerializeField] private WrapMode m_PreWrapMode = WrapMode.ClampForever;
        [SerializeField] private WrapMode m_PostWrapMode = WrapMode.ClampForever;

        public AnimationCurve()
        {
            m_Keys = new Keyframe[0];
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            SetKeys(keys);
        }

        /// <summary>A copy of the keys, sorted by time; setting replaces them all.</summary>
        public Keyframe[] keys
        {
            get
            {
                EnsureSorted();
                return (Keyframe[])m_Keys.Clone();
            }
            set { SetKeys(value); }
        }

        public int length
        {
            get { return m_Keys == null ? 0 : m_Keys.Length; }
        }

        public Keyframe this[int index]
        {
            get
            {
                EnsureSorted();
                return m_Keys[index];
            }
        }

        /// <summary>The curve's value at time (0 for a curve without keys).</summary>
        public float Evaluate(float time)
        {
            EnsureSorted();
            Keyframe[] k = m_Keys;
            if (k.Length == 0)
            {
                return 0f;
            }
            if (k.Length == 1)
            {
                return k[0].value;
            }

            Keyframe first = k[0];
            Keyframe last = k[k.Length - 1];
            float span = last.time - first.time;
            if (time < first.time)
            {
                if (span <= 0f || !IsRepeating(m_PreWrapMode))
                {
                    return first.value;
                }
                time = WrapTime(time, first.time, span, m_PreWrapMode);
            }
            else if (time > last.time)
            {
                if (span <= 0f || !IsRepeating(m_PostWrapMode))
                {
                    return last.value;
                }
                time = WrapTime(time, first.time, span, m_PostWrapMode);
            }

            // Last key whose time is <= time (keys are sorted).
            int lo = 0;
            int hi = k.Length - 1;
            while (hi - lo > 1)
            {
                int mid = (lo + hi) / 2;
                if (k[mid].time <= time)
                {
                    lo = mid;
                }
                else
                {
                    hi = mid;
                }
            }
            if (time >= k[hi].time)
            {
                return k[hi].value;
            }
            return EvaluateSegment(k[lo], k[hi], time);
        }

        /// <summary>Adds a key with smooth tangents; returns its index, or -1 if a key already has that time.</summary>
        public int AddKey(float time, float value)
        {
            int index = AddKey(new Keyframe(time, value));
            if (index < 0)
            {
                return index;
            }
            // Smooth tangent: the slope between the neighbours (flat at the ends).
            if (index > 0 && index < m_Keys.Length - 1)
            {
                Keyframe previous = m_Keys[index - 1];
                Keyframe next = m_Keys[index + 1];
                float slope = (next.value - previous.value) / (next.time - previous.time);
                m_Keys[index].inTangent = slope;
                m_Keys[index].outTangent = slope;
            }
            return index;
        }

        /// <summary>Adds key; returns its index, or -1 if a key already has that time.</summary>
        public int AddKey(Keyframe key)
        {
            EnsureSorted();
            for (int i = 0; i < m_Keys.Length; i++)
            {
                if (m_Keys[i].time == key.time)
                {
                    return -1;
                }
            }
            List<Keyframe> list = new List<Keyframe>(m_Keys);
            int index = 0;
            while (index < list.Count && list[index].time < key.time)
            {
                index++;
            }
            list.Insert(index, key);
            m_Keys = list.ToArray();
            return index;
        }

        /// <summary>A flat curve at value from timeStart to timeEnd.</summary>
        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return new AnimationCurve(new Keyframe(timeStart, value, 0f, 0f), new Keyframe(timeEnd, value, 0f, 0f));
        }

        /// <summary>A straight line from (timeStart, valueStart) to (timeEnd, valueEnd).</summary>
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, slope, slope),
                new Keyframe(timeEnd, valueEnd, slope, slope));
        }

        /// <summary>An S-curve from (timeStart, valueStart) to (timeEnd, valueEnd) with flat ends.</summary>
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f),
                new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        private void SetKeys(Keyframe[] keys)
        {
            m_Keys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
            EnsureSorted();
        }

        /// <summary>Keys may arrive unsorted (or null) from data files; sort them by time before use.</summary>
        private void EnsureSorted()
        {
            if (m_Keys == null)
            {
                m_Keys = new Keyframe[0];
                return;
            }
            for (int i = 1; i < m_Keys.Length; i++)
            {
                if (m_Keys[i].time < m_Keys[i - 1].time)
                {
                    // Stable sort by time.
                    List<KeyValuePair<int, Keyframe>> indexed = new List<KeyValuePair<int, Keyframe>>();
                    for (int j = 0; j < m_Keys.Length; j++)
                    {
                        indexed.Add(new KeyValuePair<int, Keyframe>(j, m_Keys[j]));
                    }
                    indexed.Sort((a, b) =>
                    {
                        int byTime = a.Value.time.CompareTo(b.Value.time);
                        return byTime != 0 ? byTime : a.Key.CompareTo(b.Key);
                    });
                    for (int j = 0; j < indexed.Count; j++)
                    {
                        m_Keys[j] = indexed[j].Value;
                    }
                    return;
                }
            }
        }

        private static bool IsRepeating(WrapMode mode)
        {
            return mode == WrapMode.Loop || mode == WrapMode.PingPong;
        }

        private static float WrapTime(float time, float start, float span, WrapMode mode)
        {
            if (mode == WrapMode.Loop)
            {
                return start + Mathf.Repeat(time - start, span);
            }
            return start + Mathf.PingPong(time - start, span);
        }

        private static float EvaluateSegment(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
            if (dt <= 0f)
            {
                return k0.value;
            }
            float m0 = k0.outTangent;
            float m1 = k1.inTangent;
            if (float.IsInfinity(m0) || float.IsInfinity(m1))
            {
                // Stepped segment: hold the left key's value until the next key.
                return k0.value;
            }

            bool weightedOut = (k0.weightedMode & WeightedMode.Out) != 0;
            bool weightedIn = (k1.weightedMode & WeightedMode.In) != 0;
            if (weightedOut || weightedIn)
            {
                float w0 = weightedOut ? Mathf.Clamp01(k0.outWeight) : 1f / 3f;
                float w1 = weightedIn ? Mathf.Clamp01(k1.inWeight) : 1f / 3f;
                return EvaluateWeighted(k0, k1, m0, m1, w0, w1, time);
            }

            double s = (time - k0.time) / (double)dt;
            double s2 = s * s;
            double s3 = s2 * s;
            double h00 = 2.0 * s3 - 3.0 * s2 + 1.0;
            double h10 = s3 - 2.0 * s2 + s;
            double h01 = -2.0 * s3 + 3.0 * s2;
            double h11 = s3 - s2;
            return (float)(h00 * k0.value + h10 * dt * m0 + h01 * k1.value + h11 * dt * m1);
        }

        /// <summary>
        /// Weighted segment: a cubic Bezier whose inner control points lie w0*dt after k0 and w1*dt
        /// before k1 along the tangents; the Bezier parameter for time is found by bisection.
        /// </summary>
        private static float EvaluateWeighted(Keyframe k0, Keyframe k1, float m0, float m1, float w0, float w1, float time)
        {
            double dt = k1.time - k0.time;
            double target = (time - k0.time) / dt;
            double x1 = w0;
            double x2 = 1.0 - w1;
            double y0 = k0.value;
            double y1 = k0.value + m0 * w0 * dt;
            double y2 = k1.value - m1 * w1 * dt;
            double y3 = k1.value;

            // x(u) is monotonic for control x values within [0, 1].
            double lo = 0.0, hi = 1.0, u = target;
            for (int i = 0; i < 60; i++)
            {
                u = 0.5 * (lo + hi);
                double v = 1.0 - u;
                double x = 3.0 * v * v * u * x1 + 3.0 * v * u * u * x2 + u * u * u;
                if (x < target)
                {
                    lo = u;
                }
                else
                {
                    hi = u;
                }
            }
            double r = 1.0 - u;
            return (float)(r * r * r * y0 + 3.0 * r * r * u * y1 + 3.0 * r * u * u * y2 + u * u * u * y3);
        }
    }
}
