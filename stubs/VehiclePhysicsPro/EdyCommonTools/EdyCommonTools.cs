// Stand-in for EdyCommonTools (shipped with Vehicle Physics Pro): BiasedRatio (Perlin's bias curve on 0..1: a bias
// of 0.5 is linear, lower bends the curve down, higher up), MathUtility, GColor and DataLogger (channels that keep
// the values written to them; nothing is drawn).
using System.Collections.Generic;
using UnityEngine;

namespace EdyCommonTools
{
    public class BiasedRatio
    {
        // The bias curve at x (clamped to 0..1).
        public static float BiasedLerpRaw(float x, float bias)
        {
            x = Mathf.Clamp01(x);
            bias = Mathf.Clamp01(bias);
            if (x <= 0.0f || x >= 1.0f || bias == 0.5f)
            {
                return x;
            }
            if (bias <= 0.0f)
            {
                return 0.0f;
            }
            if (bias >= 1.0f)
            {
                return 1.0f;
            }
            return (float)System.Math.Pow(x, System.Math.Log(bias) / System.Math.Log(0.5));
        }

        // From a to b along the bias curve at t.
        public float BiasedLerp(float a, float b, float t, float bias)
        {
            return Mathf.Lerp(a, b, BiasedLerpRaw(t, bias));
        }
    }

    public static class MathUtility
    {
        public static float FastAbs(float value)
        {
            return value < 0.0f ? -value : value;
        }

        public static Vector3 ClosestPointOnPlane(Vector3 planePoint, Vector3 planeNormal, Vector3 point)
        {
            var normal = planeNormal.normalized;
            return point - Vector3.Dot(point - planePoint, normal) * normal;
        }
    }

    public static class GColor
    {
        public static readonly Color red = Color.red;
        public static readonly Color yellow = Color.yellow;
        public static readonly Color cyan = Color.cyan;
    }

    public class DataLogger
    {
        public class Channel
        {
            private readonly List<float> valuesList = new List<float>();

            public Channel(string name, Color color, int group)
            {
                this.name = name;
                this.color = color;
                this.group = group;
            }

            public string name { get; }

            public Color color { get; }

            public int group { get; }

            public float scale = 1.0f;
            public string valueFormat = "0.00";

            // The values written, in order.
            public IReadOnlyList<float> values
            {
                get { return valuesList; }
            }

            public void Write(float value)
            {
                valuesList.Add(value);
            }
        }

        public Channel NewChannel(string name, Color color, int group)
        {
            return new Channel(name, color, group);
        }
    }
}
