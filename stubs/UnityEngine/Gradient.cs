// Stand-in for Unity's Gradient: colour keys and alpha keys over time 0..1, evaluated by linear
// interpolation. The keys are public fields (Unity has properties) so prefab data fills them plainly:
// {"colorKeys": [{"color": {...}, "time": 0}], "alphaKeys": [{"alpha": 1, "time": 0}]}.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
    }

    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys = new GradientColorKey[0];
        public GradientAlphaKey[] alphaKeys = new GradientAlphaKey[0];

        // time is clamped to [0, 1]; before the first key or after the last one, that key holds.
        // No colour keys gives white; no alpha keys gives alpha 1.
        public Color Evaluate(float time)
        {
            time = Mathf.Clamp01(time);
            Color rgb = Color.white;
            float alpha = 1f;
            int lo;
            int hi;
            float t;
            if (colorKeys.Length > 0)
            {
                FindKeys(Array.ConvertAll(colorKeys, k => k.time), time, out lo, out hi, out t);
                rgb = Color.Lerp(colorKeys[lo].color, colorKeys[hi].color, t);
            }
            if (alphaKeys.Length > 0)
            {
                FindKeys(Array.ConvertAll(alphaKeys, k => k.time), time, out lo, out hi, out t);
                alpha = Mathf.Lerp(alphaKeys[lo].alpha, alphaKeys[hi].alpha, t);
            }
            return new Color(rgb.r, rgb.g, rgb.b, alpha);
        }

        // The last key at or before time (lo), the first key at or after it (hi), and the fraction
        // between them. The keys need not be sorted.
        private static void FindKeys(float[] times, float time, out int lo, out int hi, out float t)
        {
            lo = -1;
            hi = -1;
            for (int i = 0; i < times.Length; i++)
            {
                if (times[i] <= time && (lo < 0 || times[i] > times[lo]))
                {
                    lo = i;
                }
                if (times[i] >= time && (hi < 0 || times[i] < times[hi]))
                {
                    hi = i;
                }
            }
            if (lo < 0)
            {
                lo = hi;
            }
            if (hi < 0)
            {
                hi = lo;
            }
            float span = times[hi] - times[lo];
            t = span > 0f ? (time - times[lo]) / span : 0f;
        }
    }
}
