/*
 * Holds the vegetation draw distances and densities for the scene, and the cameras that render it.
 * InitializeInScene seeds both values from the serialized VegetationSetting, using its VR or its
 * simulation variant as the global VR service reports, and then signals ready. Other code can
 * replace either value afterwards through the Update overloads, whole or field by field. Callers
 * register and unregister cameras, and the list is emptied when the scene is finalized.
 */
using System.Collections.Generic;
using TellaDor.Services.SceneryService;
using TellaDor.Services.VR;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Vegetation of the scene (VegetationInstaller binds it from its prefab): the distances and densities at which
    /// the vegetation system draws vegetation, trees and billboards, for the cameras that render it. It starts with
    /// the simulation's or the VR's values of its VegetationSetting.
    /// </summary>
    public class VegetationService : MonoBehaviour, IVegetationService
    {
        [SerializeField] private VegetationSetting setting;

        [Inject] private IGlobalVRService vrService;

        private readonly List<Camera> cameras = new List<Camera>();

        /// <summary>
        /// These values are set only by InitializeInScene, when a setting is assigned, and by the
        /// Update overloads. Otherwise they keep their default values.
        /// </summary>
        private VegetationSetting.VegetationDistance distance;
        private VegetationSetting.VegetationDensity density;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (ObjectUtil.IsNotNull(setting))
            {
                // The VR choice is made once, here. A later change of XR state does not reselect
                // these values.
                bool vr = vrService.IsVR();
                UpdateVegetationDistances(vr ? setting.vrDistance : setting.simulationDistance);
                UpdateVegetationDensity(vr ? setting.vrDensity : setting.simulationDensity);
            }

            // Ready is reported even when no setting is assigned and the values were never seeded.
            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        public void FinalizeInScene()
        {
            // Drops the cameras of the finished scene. IsServiceReady stays false until the next
            // InitializeInScene.
            cameras.Clear();
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene()
        {
        }

        public void UpdateVegetationDistances(VegetationSetting.VegetationDistance vd)
        {
            distance = vd;
        }

        /// <summary>
        /// Changes only these three fields of the current distance. Any other state of it is left
        /// as it was.
        /// </summary>
        public void UpdateVegetationDistances(float vegetationDist, float treeDist, float billboardDist)
        {
            distance.vegetationDistance = vegetationDist;
            distance.treeDistance = treeDist;
            distance.billboardDistance = billboardDist;
        }

        public void UpdateVegetationDensity(VegetationSetting.VegetationDensity vd)
        {
            density = vd;
        }

        public void UpdateVegetationDensity(float treeDens, float plantDens, float grassDens)
        {
            // Like the distance overload, this changes only the three density fields in place.
            density.treeDensity = treeDens;
            density.plantDensity = plantDens;
            density.grassDensity = grassDens;
        }

        public void AddCamera(Camera camera)
        {
            // Duplicates are ignored, so a camera added twice is held once, and a single
            // RemoveCamera drops it.
            if (!cameras.Contains(camera))
            {
                cameras.Add(camera);
            }
        }

        public void RemoveCamera(Camera camera)
        {
            // Removing a camera that is not in the list does nothing.
            cameras.Remove(camera);
        }
    }
}
