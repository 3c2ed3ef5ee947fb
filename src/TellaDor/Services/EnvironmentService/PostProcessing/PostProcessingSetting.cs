/*
 * Asset that maps each daytime to a PostProcessingModifier. It also holds one common profile and
 * the mode that tells the manager which of the two to use. PostProcessingKey wraps a daytime
 * together with an id string and an editor expansion flag. Its comparer makes keys equal by
 * daytime alone, so the dictionary keeps at most one entry per daytime. The constructor seeds one
 * empty modifier for each daytime value.
 */
using System;
using System.Collections.Generic;
using Assets.tellador.CommonTools.Utils;
using TellaDor.Services.SceneryService;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace TellaDor.Services.EnvironmentService.PostProcessing
{
    [CreateAssetMenu(fileName = "PostProcessingSetting.asset", menuName = "ScenerySetting/PostProcessing Setting", order = 2000)]
    [Serializable]
    public class PostProcessingSetting : ScenerySetting
    {
        public enum PostProcessingType
        {
            COMMON,
            DAYTIME
        }

        [Serializable]
        public class SerializeDictionaryPostProcessing : SerializeDictionary<PostProcessingKey, PostProcessingModifier>
        {
            /// <summary>
            /// Supplying the comparer makes lookups, ContainsKey and Add match keys by daytime
            /// rather than by object identity.
            /// </summary>
            public SerializeDictionaryPostProcessing() : base(new PostProcessingKey.EqualityComparer()) {}
        }

        [SerializeField] private GameObject _commonPostProcessingProfile;
        
        [SerializeField] private SerializeDictionaryPostProcessing _setting = new SerializeDictionaryPostProcessing();
        public SerializeDictionary<PostProcessingKey, PostProcessingModifier> Setting => _setting;
        
        [SerializeField]
        public PostProcessingType PostProcessingBy = PostProcessingType.DAYTIME;

        public GameObject CommonPostProcessingProfile
        {
            get { return _commonPostProcessingProfile; }
            set { _commonPostProcessingProfile = value; }
        }
        
        public PostProcessingSetting()
        {
            // Each index is cast to TDaytime, which relies on the enum values running from 0 to
            // count minus 1. For example, three names give keys for 0, 1 and 2.
            for (int i = 0; i < Enum.GetNames(typeof(EnvironmentParams.TDaytime)).Length; i++)
            {
                PostProcessingKey key = new PostProcessingKey((EnvironmentParams.TDaytime) i);

                // Checking first keeps each daytime to one entry if the dictionary already holds
                // it.
                if (!Setting.ContainsKey(key))
                {
                    Setting.Add(key, new PostProcessingModifier());
                }
            }
        }
    }

    [Serializable]
    public class PostProcessingKey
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
        /// Without an argument the daytime stays at the enum's default value, so the id becomes
        /// that value's name.
        /// </summary>
        public PostProcessingKey()
        {
            _id = _daytime.ToString();
        }

        public PostProcessingKey(EnvironmentParams.TDaytime daytime)
        {
            ChangeKey(daytime);
        }

        /// <summary>
        /// Keeps the id and the daytime in step. Equality and hashing use only the daytime.
        /// </summary>
        public void ChangeKey(EnvironmentParams.TDaytime value)
        {
            _id = value.ToString();
            _daytime = value;
        }

        public class EqualityComparer : IEqualityComparer<PostProcessingKey>
        {
            public bool Equals(PostProcessingKey x, PostProcessingKey y)
            {
                // Keys with different ids but the same daytime count as equal.
                return ReferenceEquals(x, y) || x.Daytime == y.Daytime;
            }

            public int GetHashCode(PostProcessingKey obj)
            {
                // Uses the enum's integer value as the hash, which agrees with Equals comparing
                // only the daytime.
                return (int) obj.Daytime;
            }
        }
    }
}
