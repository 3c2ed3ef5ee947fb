/*
 * A serializable dictionary key that names a scenery by its enum value. It keeps an Id string
 * equal to the enum name and an editor expansion flag. Its EqualityComparer matches keys by
 * scenery alone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.SceneryService
{
    [Serializable]
    public class ScenesDataKey
    {
        [SerializeField] private string _id;
        [SerializeField] private SceneryParams.TScenery _scenery;
        [SerializeField] private bool _isExpanded;

        public ScenesDataKey()
        {
            ChangeKey(SceneryParams.TScenery.DEFAULT);
        }

        public ScenesDataKey(SceneryParams.TScenery scenery)
        {
            ChangeKey(scenery);
        }

        public void ChangeKey(SceneryParams.TScenery scenery)
        {
            // Sets both fields together, so Id always matches the scenery's enum name.
            _id = $"{scenery}";
            _scenery = scenery;
        }

        public SceneryParams.TScenery Scenery => _scenery;

        public string Id => _id;

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { _isExpanded = value; }
        }

        public class EqualityComparer : IEqualityComparer<ScenesDataKey>
        {
            public bool Equals(ScenesDataKey x, ScenesDataKey y)
            {
                // Ignores IsExpanded and Id, so two keys for the same scenery are equal; the hash
                // below is the enum's integer value, which agrees with this equality.
                return x == y || x.Scenery == y.Scenery;
            }

            public int GetHashCode(ScenesDataKey obj)
            {
                return (int)obj.Scenery;
            }
        }
    }
}
