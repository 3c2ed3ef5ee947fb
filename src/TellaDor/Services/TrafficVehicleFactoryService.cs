/*
 * Builds traffic vehicles on request in two stages. Create finds the piece collection by id,
 * instantiates the physics root through the DI container so its components get injected, then asks
 * the creation service for the graphic model by its bundle asset name. When the model arrives,
 * Assemble puts it under the root and sets the graphics and physics descriptors and the wheel
 * lists on the car. It also clones the optional pivot pieces, then initializes the car, each
 * wheel, the AI and the navigator in that order. onCreated fires only after assembly, so callers
 * receive the finished vehicle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.platform.traffic.Core.iTS.Simple_Car_Physics.Scripts;
using UnityEngine;
using VehicleFactory;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Creates the traffic vehicles from their piece collections: the physics root, injected with the scene's
    /// container, and the graphic model, loaded by its name from the bundles and put under the root. It hands the
    /// descriptors to the iTS car, clones the model's pivot pieces (minimap icon, dust, dip light) and initializes
    /// the car, its wheels, its AI and its navigator.
    /// </summary>
    public class TrafficVehicleFactoryService : MonoBehaviour, ITrafficVehicleFactoryService
    {
        private const string LogTag = "TrafficVehicleFactoryService";

        /// <summary>
        /// This list is filled in the inspector; Create uses the first entry whose Id matches, so
        /// any later duplicates are ignored.
        /// </summary>
        public List<TrafficVehiclePieceCollection> trafficVehicles = new List<TrafficVehiclePieceCollection>();

        [Inject] private DiContainer _container;
        [Inject] private IGameObjectCreationService _gameObjectCreationService;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            IsServiceReady = true;
            if (OnServiceReady != null) OnServiceReady(this);
        }

        public void FinalizeInScene()
        {
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene()
        {
        }

        public void Create(TrafficVehicleInfo.Id id, Action<GameObject> onCreated)
        {
            TrafficVehiclePieceCollection pieces = trafficVehicles.FirstOrDefault(collection => collection.Id == id);
            // A missing collection or prefab logs an error and returns without calling onCreated,
            // so a caller waiting on that callback never gets a vehicle.
            if (pieces == null || pieces.RootPrefab == null || pieces.Model3DPrefab == null)
            {
                Debug.LogError(LogTag + " No pieces for the traffic vehicle " + id);
                return;
            }

            GameObject vehicle = _container.InstantiatePrefab(pieces.RootPrefab);
            // Renaming removes the "(Clone)" suffix that Unity adds to instantiated objects.
            vehicle.name = pieces.RootPrefab.name;
            // The root already exists while the model is being created; the vehicle is completed
            // only inside this callback.
            _gameObjectCreationService.SafeCreate(pieces.Model3DPrefab.assetNameInBundle, model =>
            {
                Assemble(vehicle, model);
                if (onCreated != null) onCreated(vehicle);
            });
        }

        private void Assemble(GameObject vehicle, GameObject model)
        {
            // The model is parented first with a zeroed local pose, so it sits at the root's
            // origin before the descriptors and wheels are read.
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(vehicle.transform, model.transform);

            JALTALORTrafficVehicleGraphicsDescriptor graphics = model.GetComponentInChildren<JALTALORTrafficVehicleGraphicsDescriptor>();
            JALTALORTrafficVehiclePhysicsDescriptor physics = vehicle.GetComponentInChildren<JALTALORTrafficVehiclePhysicsDescriptor>();
            if (graphics != null)
            {
                // A failed validation is only logged; assembly still goes on with the descriptor
                // as it is.
                if (!graphics.ValidateDescriptor())
                {
                    Debug.LogError(LogTag + " " + vehicle.name + ": " + graphics.ValidateMsg);
                }
                ClonePivotPieces(graphics);
            }

            JALTALORTrafficSimpleCar car = vehicle.GetComponent<JALTALORTrafficSimpleCar>();
            if (car != null)
            {
                car.GraphicsDescriptor = graphics;
                car.PhysicsDescriptor = physics;
                // The wheel arrays are copied from the physics descriptor only when one exists;
                // otherwise the car keeps whatever wheels it already has.
                if (physics != null)
                {
                    car.FrontWheels = physics.FrontWheels.ToArray();
                    car.BackWheels = physics.BackWheels.ToArray();
                }
                // The car is initialized after its descriptors and wheels are set, and the wheels,
                // AI and navigator are initialized after it.
                car.Initialize();
            }

            foreach (SMKTrafficSimpleCar_Wheel wheel in vehicle.GetComponentsInChildren<SMKTrafficSimpleCar_Wheel>())
            {
                wheel.Initialize();
            }

            JALTALORTrafficAI ai = vehicle.GetComponent<JALTALORTrafficAI>();
            if (ai != null) ai.Initialize();

            JALTALORTrafficNavigator navigator = vehicle.GetComponent<JALTALORTrafficNavigator>();
            if (navigator != null) navigator.Initialize();
        }

        private static void ClonePivotPieces(JALTALORTrafficVehicleGraphicsDescriptor graphics)
        {
            if (graphics.MinimapIcon != null && graphics.MinimapIconPivot != null)
            {
                // Passing false keeps the prefab's local pose under the pivot. This icon clone is
                // not stored, whereas the dust and dip light clones below are kept on the
                // descriptor.
                Instantiate(graphics.MinimapIcon, graphics.MinimapIconPivot, false);
            }
            if (graphics.DustParticleSystem != null && graphics.DustParticleSystemPivot != null)
            {
                graphics.DustParticleClone = Instantiate(graphics.DustParticleSystem, graphics.DustParticleSystemPivot, false);
            }
            if (graphics.DipLight != null && graphics.DipLightPivot != null)
            {
                graphics.DipLightClone = Instantiate(graphics.DipLight.gameObject, graphics.DipLightPivot, false);
            }
        }
    }
}
