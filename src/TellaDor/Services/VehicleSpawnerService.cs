/*
 * Turns spawn requests into signals for the user vehicle, and picks the start pose when the scene
 * begins. Requests by spawn point (default, by index, nearest) resolve a SpawnPointDescriptor
 * through the spawn point service and fire the by-transform signal. Requests by pose (at a
 * distance, at a position and rotation) fire the by-vector-and-quaternion signal. The service
 * moves nothing itself. The nearest-point and distance requests read the main vehicle's transform,
 * so they need a spawned vehicle.
 */
using System.Linq;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Places the user vehicle: at the start of the scene (on the initial spawn point of the Training Manager
    /// exercise, else on the scene's default spawn point), on a spawn point by index, on the nearest one, at a
    /// distance ahead of (or behind) it, or at a given pose. The vehicle service spawns the vehicle on the signals.
    /// </summary>
    public class VehicleSpawnerService : IVehicleSpawnerService
    {
        [Inject] private ISpawnPointService spawnPointService;
        [Inject] private IVehicleService vehicleService;
        [Inject] private SpawnRequestedSignalByTransform spawnRequestedByTransform;
        [Inject] private SpawnRequestedSignalByVectorQuaternion spawnRequestedByVectorQuaternion;

        private readonly string logTag = typeof(VehicleSpawnerService).Name;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            global::TrainingManager.TmExercise tmExercise = ObjectUtil.IsNotNull(exerciseConfiguration) ? exerciseConfiguration.TrainingManagerExercise : null;
            // The start point is the first spawn point that is both enabled and flagged initial. A
            // null configuration, exercise or point list leaves it null.
            global::TrainingManager.TMSpawnPoint tmSpawnPoint = ObjectUtil.IsNotNull(tmExercise) && ObjectUtil.IsNotNull(tmExercise.SpawnPoints)
                ? tmExercise.SpawnPoints.FirstOrDefault(point => point.Enabled && point.InitialSpawnPoint)
                : null;

            if (ObjectUtil.IsNotNull(tmSpawnPoint))
            {
                // Quaternion.Euler converts Angle, so Angle holds Euler angles in degrees.
                NetRequestSpawnAt(tmSpawnPoint.Position, Quaternion.Euler(tmSpawnPoint.Angle));
            }
            else
            {
                // Without a Training Manager start point, the scene's default spawn point is used.
                RequestSpawn();
            }

            // Ready is reported right after the request, whether or not a spawn point was found.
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

        public void RequestSpawn()
        {
            SpawnAt(spawnPointService.GetSpawnPointDefault());
        }

        public void RequestSpawnAt(int index)
        {
            SpawnAt(spawnPointService.GetSpawnPointByIndex(index));
        }

        public void SpawnToTheNearestPoint()
        {
            // The nearest point is measured from the vehicle's current transform.
            SpawnAt(spawnPointService.NearestSpawnPoint(VehicleTransform()));
        }

        public void NetRequestSpawnAtDistance(float distance)
        {
            Transform vehicle = VehicleTransform();
            // The rotation is kept and the vehicle moves along its forward axis. At (0,0,0) facing
            // +Z, a distance of 10 gives (0,0,10), and -10 gives (0,0,-10), behind it.
            NetRequestSpawnAt(vehicle.position + vehicle.forward * distance, vehicle.rotation);
        }

        public void NetRequestSpawnAt(Vector3 position, Quaternion rotation)
        {
            spawnRequestedByVectorQuaternion.Fire(position, rotation);
        }

        private void SpawnAt(SpawnPointDescriptor spawnPoint)
        {
            // A null descriptor only logs an error, and no signal is fired.
            if (ObjectUtil.IsNull(spawnPoint))
            {
                Debug.LogError(logTag + " No spawn point to spawn the vehicle at");
                return;
            }
            spawnRequestedByTransform.Fire(spawnPoint.transform);
        }

        private Transform VehicleTransform()
        {
            // Expects MainVehicle and its IVehicleTransform interior component to be present.
            return vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.IVehicleTransform>().Transform;
        }
    }
}
