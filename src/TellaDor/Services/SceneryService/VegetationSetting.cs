/*
 * A vegetation configuration asset. A list maps vegetation types to persistent vegetation storage
 * packages, which are found by a linear search on type. A hidden serialized dictionary holds one
 * float per intensity level, keyed by VegetationKey and compared by intensity alone. The
 * constructor seeds it with 0 for each level. Density and distance groups come in simulation and
 * VR variants, with extra low-visibility distance groups.
 */
using System;
using System.Collections.Generic;
using Assets.tellador.CommonTools.Utils;
using Assets.tellador.CommonTools.Utils.Dictionary;
using AwesomeTechnologies.Vegetation.PersistentStorage;
using TellaDor.Services.EnvironmentService;
using UnityEngine;

namespace TellaDor.Services.SceneryService
{
    [Serializable, CreateAssetMenu(fileName = "VegetationSetting.asset", menuName = "ScenerySetting/Vegetation Setting", order = 2000)]
    public class VegetationSetting : ScenerySetting
    {
        [Serializable]
        public class VegetationPackageSetting
        {
            /// <summary>
            /// Read-only in the inspector; UpdateName fills it from VegetationType.
            /// </summary>
            [ReadOnly] public string Name;
            public EnvironmentParams.TVegetation VegetationType;
            public PersistentVegetationStoragePackage PersistentVegetation;

            /// <summary>
            /// Must be called after VegetationType changes, or Name keeps the old type.
            /// </summary>
            public void UpdateName()
            {
                Name = VegetationType.ToString();
            }
        }

        /// <summary>
        /// Entries are not checked for unique types, so the lookup returns the first match.
        /// </summary>
        [SerializeField] private List<VegetationPackageSetting> _vegetationPackageSettings = new List<VegetationPackageSetting>();

        [Serializable]
        public class VegetationKey
        {
            [SerializeField] private string _id;
            [SerializeField] private EnvironmentParams.TIntensity _intensity;
            [SerializeField] private bool _isExpanded;

            /// <summary>
            /// _intensity is still unassigned here, so Id comes from the enum's zero value.
            /// </summary>
            public VegetationKey()
            {
                _id = _intensity.ToString();
            }

            /// <summary>
            /// ChangeKey stores the value and its name, so Id matches Intensity.
            /// </summary>
            public VegetationKey(EnvironmentParams.TIntensity daytime)
            {
                ChangeKey(daytime);
            }

            public string Id => _id;

            public EnvironmentParams.TIntensity Intensity
            {
                get { return _intensity; }
                // Setting Intensity directly leaves Id unchanged; ChangeKey updates both.
                set { _intensity = value; }
            }

            public bool IsExpanded
            {
                get { return _isExpanded; }
                set { _isExpanded = value; }
            }

            public void ChangeKey(EnvironmentParams.TIntensity value)
            {
                _id = value.ToString();
                _intensity = value;
            }

            public class EqualityComparer : IEqualityComparer<VegetationKey>
            {
                public bool Equals(VegetationKey x, VegetationKey y)
                {
                    // Only Intensity is compared, and the hash is its integer value, so keys that
                    // are equal under this comparer hash alike.
                    return x == y || x.Intensity == y.Intensity;
                }

                public int GetHashCode(VegetationKey obj)
                {
                    return (int)obj.Intensity;
                }
            }
        }

        [Serializable]
        public class SerializeDictionary : SerializeDictionary<VegetationKey, float>
        {
            public SerializeDictionary() : base(new VegetationKey.EqualityComparer()) { }
        }

        [Serializable]
        public struct VegetationDensity
        {
            public float plantDensity;
            public float treeDensity;
            public float grassDensity;
        }

        [Serializable]
        public struct VegetationDistance
        {
            public float billboardDistance;
            public float treeDistance;
            public float vegetationDistance;
        }

        public VegetationDensity simulationDensity;
        public VegetationDensity vrDensity;

        public float extraDistanceForFullBeamLights;

        public VegetationDistance simulationDistance;
        public VegetationDistance vrDistance;

        public VegetationDistance simulationLowVisibilityDistance;
        public VegetationDistance vrLowVisibilityDistance;

        /// <summary>
        /// Hidden from the default inspector, yet still saved with the asset.
        /// </summary>
        [HideInInspector, SerializeField]
        private SerializeDictionary _setting = new SerializeDictionary();

        /// <summary>
        /// Runs before Unity deserializes, so the zero entries only seed a new asset. The
        /// ContainsKey guard relies on the comparer to skip intensities already added. Each index
        /// from 0 is cast to the enum, which covers all levels only when the values are contiguous
        /// from 0.
        /// </summary>
        public VegetationSetting()
        {
            for (int i = 0; i < Enum.GetNames(typeof(EnvironmentParams.TIntensity)).Length; i++)
            {
                VegetationKey key = new VegetationKey((EnvironmentParams.TIntensity)i);

                if (!Setting.ContainsKey(key))
                {

                    Setting.Add(key, 0f);
                }
            }
        }

        public Assets.tellador.CommonTools.Utils.SerializeDictionary<VegetationKey, float> Setting => _setting;

        /// <summary>
        /// Refreshes every package's display name from its type.
        /// </summary>
        public void UpdateSetting()
        {
            foreach (VegetationPackageSetting setting in _vegetationPackageSettings)
            {
                setting.UpdateName();
            }
        }


        /// <summary>
        /// Searches the package list in order and returns the first package of that type, or null
        /// when none matches.
        /// </summary>
        public PersistentVegetationStoragePackage GetPersistentVegetationStoragePackage(EnvironmentParams.TVegetation vegetationType)
        {
            foreach (var persistentPackages in _vegetationPackageSettings)
            {
                if (persistentPackages.VegetationType == vegetationType)
                    return persistentPackages.PersistentVegetation;
            }
            return null;
        }
    }
}
