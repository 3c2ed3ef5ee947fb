// Stand-in for UnityEngine.AnimationCurve and Keyframe (Unity engine): keys sorted by time, evaluated
// with Unity's cubic Hermite interpolation between two keys (out tangent of the first, in tangent of the
// second; an infinite tangent holds the first key's value), clamped to the end keys outside them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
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

    [Serializable]
    public class AnimationCurve
    {
        private List<Keyframe> keyframes = new List<Keyframe>();

        public Keyframe[] keys
        {
            get { return keyframes.ToArray(); }
            set
            {
                keyframes = new List<Keyframe>(value);
                keyframes.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length
        {
            get { return keyframes.Count; }
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            var slope = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            var curve = new AnimationCurve();
            curve.keys = new[] { new Keyframe(timeStart, valueStart, slope, slope), new Keyframe(timeEnd, valueEnd, slope, slope) };
            return curve;
        }

        public float Evaluate(float time)
        {
            var count = keyframes.Count;
            if (count == 0)
            {
                return 0f;
            }
            if (time <= keyframes[0].time)
            {
                return keyframes[0].value;
            }
            if (time >= keyframes[count - 1].time)
            {
                return keyframes[count - 1].value;
            }
            var next = 1;
            while (keyframes[next].time < time)
            {
                next++;
            }
            var from = keyframes[next - 1];
            var to = keyframes[next];
            if (float.IsInfinity(from.outTangent) || float.IsInfinity(to.inTangent))
            {
                return from.value;
            }
            var dt = to.time - from.time;
            var s = (time - from.time) / dt;
            var s2 = s * s;
            var s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * from.value + (s3 - 2f * s2 + s) * from.outTangent * dt
                + (-2f * s3 + 3f * s2) * to.value + (s3 - s2) * to.inTangent * dt;
        }

        // The new key's tangent is the curve's slope there (flat outside the keys), so that a key added on
        // the curve keeps its shape. -1 if there is already a key at that time.
        public int AddKey(float time, float value)
        {
            if (keyframes.Exists(k => k.time == time))
            {
                return -1;
            }
            var slope = 0f;
            var index = keyframes.FindIndex(k => k.time > time);
            if (index > 0)
            {
                var from = keyframes[index - 1];
                var to = keyframes[index];
                if (!float.IsInfinity(from.outTangent) && !float.IsInfinity(to.inTangent))
                {
                    var dt = to.time - from.time;
                    var s = (time - from.time) / dt;
                    slope = ((6f * s * s - 6f * s) * (from.value - to.value)) / dt
                        + (3f * s * s - 4f * s + 1f) * from.outTangent + (3f * s * s - 2f * s) * to.inTangent;
                }
            }
            else if (index < 0)
            {
                index = keyframes.Count;
            }
            keyframes.Insert(index, new Keyframe(time, value, slope, slope));
            return index;
        }

        public void RemoveKey(int index)
        {
            keyframes.RemoveAt(index);
        }
    }
}
