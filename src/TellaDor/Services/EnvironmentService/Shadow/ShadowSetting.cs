/*
 * Asset that maps each daytime to shadow values, plus one extra distance used in tunnels; the
 * shadow manager reads both. A ShadowValue holds the distance, cascade count and split positions.
 * ShadowKey wraps a daytime with an id and an editor expansion flag, and its comparer treats keys
 * as equal by daytime alone. The constructor seeds a default ShadowValue for each daytime, so a
 * fresh asset has an entry for every daytime with a distance of zero.
 */
using System;
using System.Collections.Generic;
using Assets.tellador.CommonTools.Utils;
using TellaDor.Services.SceneryService;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService.Shadow
{
    [CreateAssetMenu(fileName = "ShadowSetting.asset", menuName = "ScenerySetting/Shadow Setting", order = 2000)]
    [Serializable]
    public class ShadowSetting : ScenerySetting
    {
        [Serializable]
        public class SerializeDictionaryShadow : SerializeDictionary<ShadowKey, ShadowValue>
        {
            /// <summary>
            /// Supplying the comparer makes the dictionary match keys by daytime rather than by
            /// object identity.
            /// </summary>
            public SerializeDictionaryShadow() : base(new ShadowKey.EqualityComparer()) { }
        }

        /// <summary>
        /// The shadow manager adds this value to the per-daytime distance while tunnel mode is on;
        /// it is never used as a factor.
        /// </summary>
        [SerializeField] private float _tunnelDistanceMultiplier;

        [SerializeField]
        private SerializeDictionaryShadow _setting = new SerializeDictionaryShadow();
        public SerializeDictionary<ShadowKey, ShadowValue> Setting => _setting;

        public float TunnelDistanceMultiplier
        {
            get { return _tunnelDistanceMultiplier; }
            set { _tunnelDistanceMultiplier = value; }
        }

        public ShadowSetting()
        {
            // Casting each index to TDaytime relies on the enum values being contiguous from zero.
            // Three names give keys for 0, 1 and 2.
            for (int i = 0; i < Enum.GetNames(typeof(EnvironmentParams.TDaytime)).Length; i++)
            {
                ShadowKey key = new ShadowKey((EnvironmentParams.TDaytime) i);

                // Skips any daytime that already has an entry, so each daytime appears only once.
                if (!Setting.ContainsKey(key))
                {
                    Setting.Add(key, new ShadowValue());
                }
            }
        }
    }

    [Serializable]
    public class ShadowKey
    {
        [SerializeField] private string _id;
        [SerializeField] private EnvironmentParams.TDaytime _daytime;

        /// <summary>
        /// Editor display state only; it plays no part in equality or hashing.
        /// </summary>
        [SerializeField] private bool _isExpanded;

        public string Id => _id;

        public EnvironmentParams.TDaytime Daytime => _daytime;

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { _isExpanded = value; }
        }

        /// <summary>
        /// Without an argument the daytime stays at the enum's default value, and the id becomes
        /// that value's name.
        /// </summary>
        public ShadowKey()
        {
            _id = _daytime.ToString();
        }

        public ShadowKey(EnvironmentParams.TDaytime daytime)
        {
            ChangeKey(daytime);
        }

        /// <summary>
        /// Sets the id and the daytime together so they stay consistent. Equality uses only the
        /// daytime.
        /// </summary>
        public void ChangeKey(EnvironmentParams.TDaytime value)
        {
            _id = value.ToString();
            _daytime = value;
        }

        public class EqualityComparer : IEqualityComparer<ShadowKey>
        {
            public bool Equals(ShadowKey x, ShadowKey y)
            {
                // Only the daytime is compared, so keys with different ids but the same daytime
                // are equal.
                return ReferenceEquals(x, y) || x.Daytime == y.Daytime;
            }

            public int GetHashCode(ShadowKey obj)
            {
                // The enum's integer value serves as the hash, which agrees with Equals.
                return (int) obj.Daytime;
            }
        }
    }

    [Serializable]
    public partial class ShadowValue
    {
        /// <summary>
        /// The manager copies these fields directly into QualitySettings; the distance is in world
        /// units.
        /// </summary>
        [SerializeField] private float _shadowDistance;

        [SerializeField] private ShadowCascades _shadowCascades;

        /// <summary>
        /// Both public and serialized, so setting the field directly has the same effect as setting
        /// the property.
        /// </summary>
        [SerializeField] public float _shadowCascade2Split;

        /// <summary>
        /// Three split positions, read by the manager together with the cascade count.
        /// </summary>
        [SerializeField] private Vector3 _shadowCascade4Split;

        public ShadowValue()
        {
            ShadowCascade4Split = Vector3.zero;
        }

        public float ShadowDistance
        {
            get { return _shadowDistance; }
            set { _shadowDistance = value; }
        }

        public ShadowCascades ShadowCascades
        {
            get { return _shadowCascades; }
            set { _shadowCascades = value; }
        }

        public float ShadowCascade2Split
        {
            get { return _shadowCascade2Split; }
            set { _shadowCascade2Split = value; }
        }

        public Vector3 ShadowCascade4Split
        {
            get { return _shadowCascade4Split; }
            set { _shadowCascade4Split = value; }
        }
    }
}
