/*
 * Registers a generated terrain with the vegetation system, adding the UnityTerrain component if
 * it is missing and setting its position before adding it.
 */
using AwesomeTechnologies.VegetationSystem;
using UnityEngine;

namespace AwesomeTechnologies.External.MapMagicInterface
{
    public class MapMagicInfiniteTerrain : MonoBehaviour
    {
        void OnEnable()
        {
        }

        void OnDisable()
        {
        }

        private void  OnGenerateCompleted(Terrain terrain)
        {
            var unityTerrain = terrain.gameObject.GetComponent<VegetationSystem.UnityTerrain>();
            // Unity's bool conversion gives false both for null and for a destroyed component.
            if (!(bool)unityTerrain)
            {
                unityTerrain = terrain.gameObject.AddComponent<VegetationSystem.UnityTerrain>();
            }

            unityTerrain.TerrainPosition = terrain.transform.position;
            unityTerrain.AutoAddToVegegetationSystem = true;          
            unityTerrain.AddTerrainToVegetationSystem();                 
        }        
    }
}
