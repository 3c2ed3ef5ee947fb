using System;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Scene service of the physic environment: the physic materials of the scenery and the wind
    /// that acts on the vehicles (its manager, handed to each vehicle's drag force once the vehicles are ready, and its
    /// direction relative to the user vehicle).
    /// </summary>
    public class PhysicEnvironmentService : MonoService, IPhysicEnvironmentService
    {
        public enum WindDirection
        {
            FRONT,
            BACK,
            LEFT,
            RIGHT
        }

        [SerializeField]
        private DragForceManager windManager;

        [SerializeField]
        private PhysicMaterial[] physicMaterialsAvailable;

        [Inject]
        private VehicleDynamics.IVehicleService vehicleService;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;
        public event Action<WindDirection> OnChangeWindDirection;

        public WindDirection CurrentWindDirection { get; private set; }

        public PhysicMaterial[] PhysicMaterialsAvailable
        {
            get { return physicMaterialsAvailable; }
        }

        /// <summary>
        /// The wind that drags the vehicles.
        /// </summary>
        public DragForceManager WindManager
        {
            get { return windManager; }
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (CheckInstance())
            {
                if (ObjectUtil.IsNotNull(OnServiceFailed))
                {
                    OnServiceFailed(this, 0x13, 1, string.Format("Service {0} has been instanced twice", ServiceName));
                }
                return;
            }

            vehicleService.SubscribeVehicleReady(OnVehicleReady);

            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        public void FinalizeInScene()
        {
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene()
        {
        }

        private void OnVehicleReady()
        {
            foreach (TellaDor.Vehicles.IUserVehicle vehicle in vehicleService)
            {
                BaseDragForce dragForce = vehicle.GetComponentInVehicle<BaseDragForce>();
                if (ObjectUtil.IsNotNull(dragForce))
                {
                    dragForce.SetDragForceManager(windManager);
                }
            }
        }

        public void SetWindDirection(WindDirection direction)
        {
            CurrentWindDirection = direction;
            Debug.Log(ServiceName + " Wind direction: " + direction);

            if (ObjectUtil.IsNotNull(OnChangeWindDirection))
            {
                OnChangeWindDirection(direction);
            }
        }

        public string GetMenuKeyWindDirection(WindDirection direction)
        {
            return direction.ToString();
        }
    }
}
