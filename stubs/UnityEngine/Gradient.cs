// Stand-in for Unity's Gradient : colour and alpha keys blended linearly over 0..1 (white when no keys are set).
using System;

namespace UnityEngine
{
    [Serializable]
    public partial struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable]
    public partial struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    [Serializable]
    public partial class Gradient
    {
        GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientAlphaKey[] alphaKeys
        {
            get => (GradientAlphaKey[])m_AlphaKeys.Clone();
            set => m_AlphaKeys = Sorted(value, k => k.time);
        }

        /// <summary>
        /// Only linear blending between keys is done here; Unity's Gradient also has a fixed mode
        /// that steps from one key's colour to the next.
        /// </summary>
        public Color Evaluate(float time)
        {
            Color c = Color.white;
            int n = m_ColorKeys.Length;
            if (n > 0)
            {
                int i = Segment(n, k => m_ColorKeys[k].time, time, out float t);
                c = Color.LerpUnclamped(m_ColorKeys[Math.Max(i - 1, 0)].color, m_ColorKeys[i].color, t);
            }
            float a = 1f;
            int m = m_AlphaKeys.Length;
            if (m > 0)
            {
                int i = Segment(m, k => m_AlphaKeys[k].time, time, out float t);
                a = Mathf.LerpUnclamped(m_AlphaKeys[Math.Max(i - 1, 0)].alpha, m_AlphaKeys[i].alpha, t);
            }
            c.a = a;
            return c;
        }

        // Index of the key that ends the segment holding `time`, and how far along it `time` lies.
        static int Segment(int count, Func<int, float> timeOf, float time, out float t)
        {
            t = 1f;
            if (time <= timeOf(0))
            {
                return 0;
            }
            for (int i = 1; i < count; i++)
            {
                if (time <= timeOf(i))
                {
                    float span = timeOf(i) - timeOf(i - 1);
                    t = span > 0f ? (time - timeOf(i - 1)) / span : 1f;
                    return i;
                }
            }
            return count - 1;
        }

        static T[] Sorted<T>(T[] keys, Func<T, float> timeOf)
        {
            var copy = (T[])(keys ?? new T[0]).Clone();
            Array.Sort(copy, (x, y) => timeOf(x).CompareTo(timeOf(y)));
            return copy;
        }
    }
}
