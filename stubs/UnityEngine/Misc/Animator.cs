// Stand-in for UnityEngine.Animator and AnimatorStateInfo (Unity engine): a holder of the parameters set
// by code and of the state each layer was told to Play (at the normalized time given); no animation clip
// is sampled here, so a state's normalized time stays where Play put it. Layer names come from the host.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int fullPathHashValue;
        internal int shortNameHashValue;
        internal float normalizedTimeValue;

        public int shortNameHash
        {
            get { return shortNameHashValue; }
        }

        public int fullPathHash
        {
            get { return fullPathHashValue; }
        }

        public float normalizedTime
        {
            get { return normalizedTimeValue; }
        }

        // The state's name, or its layer name and name ("Base Layer.Idle").
        public bool IsName(string name)
        {
            var hash = Animator.StringToHash(name);
            return hash == shortNameHashValue || (fullPathHashValue != 0 && hash == fullPathHashValue);
        }
    }

    public class Animator : Behaviour
    {
        private readonly List<string> layers = new List<string> { "Base Layer" };
        private readonly Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();

        public float speed { get; set; } = 1f;
        public bool logWarnings { get; set; } = true;

        // Unity's hash of a state or parameter name: its CRC-32.
        public static int StringToHash(string name)
        {
            var crc = 0xFFFFFFFFu;
            foreach (var b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (var bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return (int)~crc;
        }

        // Part of the stand-in, not a Unity API: the host names the layers of the animator's controller
        // (layer 0 is "Base Layer"); returns the new layer's index.
        public int AddLayer(string layerName)
        {
            layers.Add(layerName);
            return layers.Count - 1;
        }

        public int layerCount
        {
            get { return layers.Count; }
        }

        public int GetLayerIndex(string layerName)
        {
            return layers.IndexOf(layerName);
        }

        public void SetFloat(string name, float value)
        {
            floats[StringToHash(name)] = value;
        }

        public float GetFloat(string name)
        {
            return GetFloat(StringToHash(name));
        }

        public void SetFloat(int id, float value)
        {
            floats[id] = value;
        }

        public float GetFloat(int id)
        {
            float value;
            return floats.TryGetValue(id, out value) ? value : 0f;
        }

        public void SetBool(string name, bool value)
        {
            bools[StringToHash(name)] = value;
        }

        public void SetBool(int id, bool value)
        {
            bools[id] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(StringToHash(name), out value) && value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo state;
            states.TryGetValue(layerIndex, out state);
            return state;
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            var index = layer < 0 ? 0 : layer;
            var layerName = index < layers.Count ? layers[index] : null;
            Play(StringToHash(stateName), layer, normalizedTime);
            if (layerName != null)
            {
                var state = states[index];
                state.fullPathHashValue = StringToHash(layerName + "." + stateName);
                states[index] = state;
            }
        }

        // Layer -1 is the first layer; a normalized time of -infinity keeps the time of a state already
        // playing and starts another from its beginning.
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            var index = layer < 0 ? 0 : layer;
            var current = GetCurrentAnimatorStateInfo(index);
            if (float.IsNegativeInfinity(normalizedTime))
            {
                normalizedTime = current.shortNameHashValue == stateNameHash ? current.normalizedTimeValue : 0f;
            }
            states[index] = new AnimatorStateInfo { shortNameHashValue = stateNameHash, normalizedTimeValue = normalizedTime };
        }

        // Plays a state (by its full path hash or its name hash) from a time in seconds; with no clip here the
        // length of the state is unknown, so its normalized time is 0.
        public void PlayInFixedTime(int stateNameHash, int layer, float fixedTime)
        {
            var index = layer < 0 ? 0 : layer;
            states[index] = new AnimatorStateInfo { shortNameHashValue = stateNameHash, fullPathHashValue = stateNameHash };
        }

        // Ends the playback of a recording; nothing is recorded here, so there is none to end.
        public void StopPlayback()
        {
        }
    }
}
