// Stand-in for Vegetation Studio Pro's terrains (AwesomeTechnologies.VegetationSystem.UnityTerrain,
// EnvironmentSettings) and VegetationStudioManager: a UnityTerrain added to the vegetation system is in
// VegetationStudioManager.Terrains (by itself on enable when AutoAddToVegegetationSystem is set).
using System.Collections.Generic;
using AwesomeTechnologies.VegetationStudioPro;
using UnityEngine;

namespace AwesomeTechnologies.VegetationSystem
{
    public class UnityTerrain : MonoBehaviour
    {
        public Vector3 TerrainPosition;
        public bool AutoAddToVegegetationSystem;

        private void OnEnable()
        {
            if (AutoAddToVegegetationSystem)
            {
                AddTerrainToVegetationSystem();
            }
        }

        private void OnDisable()
        {
            if (AutoAddToVegegetationSystem)
            {
                VegetationStudioManager.RemoveTerrain(gameObject);
            }
        }

        public void AddTerrainToVegetationSystem()
        {
            VegetationStudioManager.AddTerrain(gameObject);
        }
    }

    [System.Serializable]
    public class EnvironmentSettings
    {
        public float SnowAmount;
    }
}

namespace AwesomeTechnologies.VegetationStudioPro
{
    public class VegetationStudioManager : MonoBehaviour
    {
        private static readonly List<GameObject> terrains = new List<GameObject>();

        // The terrains the vegetation system renders vegetation on (those not destroyed since).
        public static IList<GameObject> Terrains
        {
            get
            {
                terrains.RemoveAll(t => t == null);
                return terrains.AsReadOnly();
            }
        }

        public static void AddTerrain(GameObject terrain)
        {
            if (!terrains.Contains(terrain))
            {
                terrains.Add(terrain);
            }
        }

        public static void RemoveTerrain(GameObject terrain)
        {
            terrains.Remove(terrain);
        }
    }
}

namespace AwesomeTechnologies.Vegetation.PersistentStorage
{
    public class PersistentVegetationStoragePackage : ScriptableObject
    {
    }
}
