using System;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Scene service of the physic environment: the physic materials of the scenery and the wind
    /// that acts on the vehicles (its manager, handed to each vehicle's drag force once the vehicles are ready, and its
    /// direction relative to the user vehicle).
    /// The wind's velocity follows the environment's wind (the exercise's or the instructor's intensity and compass
    /// direction): it blows as Enviro's wind zone, which the environment's wind manager turns to its direction, at the
    /// speed of its strength. A side wind of the instructor blows from that side of the user vehicle at the same speed.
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

        /// <summary>
        /// The wind's speed (m/s) at the wind strength 1 of Enviro's weather preset.
        /// </summary>
        [SerializeField]
        private float windSpeed;

        [Inject]
        private VehicleDynamics.IVehicleService vehicleService;

        [Inject]
        private IEnvironmentService environmentService;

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
            environmentService.OnWindConfiguration += OnWindConfiguration;

            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        public void FinalizeInScene()
        {
            environmentService.OnWindConfiguration -= OnWindConfiguration;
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

        private void OnWindConfiguration(EnvironmentParams.TIntensity intensity, EnvironmentParams.TDirection direction)
        {
            EnviroSkyMgr sky = EnviroSkyMgr.instance;
            if (ObjectUtil.IsNull(sky) || ObjectUtil.IsNull(sky.Components.windZone) || ObjectUtil.IsNull(sky.Weather.currentActiveWeatherPreset))
            {
                return;
            }

            windManager.mainVelocity = sky.Components.windZone.transform.forward * sky.Weather.currentActiveWeatherPreset.WindStrenght * windSpeed;
        }

        public void SetWindDirection(WindDirection direction)
        {
            CurrentWindDirection = direction;
            Debug.Log(ServiceName + " Wind direction: " + direction);

            Transform vehicle = vehicleService.MainVehicle.Model3D.transform;
            Vector3 blowing = direction == WindDirection.FRONT ? -vehicle.forward
                : direction == WindDirection.BACK ? vehicle.forward
                : direction == WindDirection.LEFT ? vehicle.right
                : -vehicle.right;
            windManager.mainVelocity = blowing * windManager.mainVelocity.magnitude;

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
