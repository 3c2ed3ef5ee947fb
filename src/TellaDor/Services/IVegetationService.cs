/*
 * Declares vegetation distance and density updates, each given as a preset setting or as explicit
 * float values, and camera registration with the vegetation system.
 */
using UnityEngine;

namespace TellaDor.Services
{
    public interface IVegetationService : ISceneService
    {
        void UpdateVegetationDistances(SceneryService.VegetationSetting.VegetationDistance vd);
        void UpdateVegetationDistances(float vegetationDist, float treeDist, float billboardDist);
        void UpdateVegetationDensity(SceneryService.VegetationSetting.VegetationDensity vd);
        void UpdateVegetationDensity(float treeDens, float plantDens, float grassDens);

        void AddCamera(Camera camera);
        void RemoveCamera(Camera camera);
    }
}
