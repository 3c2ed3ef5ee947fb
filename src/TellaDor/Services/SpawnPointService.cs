/*
 * Collects the SpawnPointDescriptors under every SpawnZoneDescriptor in the scene, and the enabled
 * spawn points of the Training Manager exercise, in two separate lists. Scene points are handed
 * out by turn, by index or by distance, and each of those sets CurrentSpawnPoint and the turn
 * index. Training Manager points are only looked up by their Id or Name. FinalizeInScene empties
 * both lists and resets the turn, so a new scene starts again from the first point.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// The spawn points of the scene: those of its spawn zones (SpawnZoneDescriptor), in order, and those of the
    /// Training Manager exercise. Gives the next one in turn, one by index, the default (the first) or the nearest.
    /// </summary>
    public class SpawnPointService : MonoBehaviour, ISpawnPointService
    {
        private readonly List<SpawnPointDescriptor> spawnPoints = new List<SpawnPointDescriptor>();
        private readonly List<global::TrainingManager.TMSpawnPoint> tmSpawnPoints = new List<global::TrainingManager.TMSpawnPoint>();

        /// <summary>
        /// -1 means no point has been handed out yet, so the first NextSpawnPoint gives index 0.
        /// </summary>
        private int currentIndex = -1;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public SpawnPointDescriptor CurrentSpawnPoint { get; private set; }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // Zones come in FindObjectsOfType order and points in child order within a zone; that
            // order fixes the indexes.
            foreach (SpawnZoneDescriptor zone in FindObjectsOfType<SpawnZoneDescriptor>())
            {
                RegisterZone(zone);
            }

            global::TrainingManager.TmExercise tmExercise = ObjectUtil.IsNotNull(exerciseConfiguration) ? exerciseConfiguration.TrainingManagerExercise : null;
            if (ObjectUtil.IsNotNull(tmExercise) && ObjectUtil.IsNotNull(tmExercise.SpawnPoints))
            {
                foreach (global::TrainingManager.TMSpawnPoint spawnPoint in tmExercise.SpawnPoints.Where(point => point.Enabled))
                {
                    RegisterTrainingManagerSpawnPoint(spawnPoint);
                }
            }

            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        public void FinalizeInScene()
        {
            spawnPoints.Clear();
            tmSpawnPoints.Clear();
            CurrentSpawnPoint = null;
            currentIndex = -1;
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene()
        {
        }

        public void RegisterZone(SpawnZoneDescriptor zone)
        {
            foreach (SpawnPointDescriptor spawnPoint in zone.GetComponentsInChildren<SpawnPointDescriptor>())
            {
                // A zone registered twice adds its points only once.
                if (!spawnPoints.Contains(spawnPoint))
                {
                    spawnPoints.Add(spawnPoint);
                }
            }
        }

        public void RegisterTrainingManagerSpawnPoint(global::TrainingManager.TMSpawnPoint spawnPoint)
        {
            tmSpawnPoints.Add(spawnPoint);
        }

        public SpawnPointDescriptor NextSpawnPoint()
        {
            if (spawnPoints.Count == 0)
            {
                return null;
            }
            // Wraps around: with 3 points, the indexes go 0, 1, 2, 0 and so on.
            currentIndex = (currentIndex + 1) % spawnPoints.Count;
            return CurrentSpawnPoint = spawnPoints[currentIndex];
        }

        public SpawnPointDescriptor GetSpawnPointByIndex(int id)
        {
            // An index out of range returns null and leaves the current point and the turn
            // unchanged.
            if (id < 0 || id >= spawnPoints.Count)
            {
                return null;
            }
            currentIndex = id;
            return CurrentSpawnPoint = spawnPoints[id];
        }

        public SpawnPointDescriptor GetSpawnPointDefault()
        {
            return GetSpawnPointByIndex(0);
        }

        public SpawnPointDescriptor NearestSpawnPoint(Transform target)
        {
            SpawnPointDescriptor nearest = spawnPoints
                .OrderBy(spawnPoint => Vector3.Distance(spawnPoint.transform.position, target.position))
                .FirstOrDefault();
            // The nearest point also becomes the current one and moves the turn to it, so the next
            // NextSpawnPoint continues from there. With no points the result is null.
            return ObjectUtil.IsNull(nearest) ? null : GetSpawnPointByIndex(spawnPoints.IndexOf(nearest));
        }

        public global::TrainingManager.TMSpawnPoint GetTmSpawnPointByIndex(int id)
        {
            // Matches the exercise's Id, not the list position. The first match wins and no match
            // gives null.
            return tmSpawnPoints.FirstOrDefault(spawnPoint => spawnPoint.Id == id);
        }

        public global::TrainingManager.TMSpawnPoint GetTmSpawnPointByName(string name)
        {
            return tmSpawnPoints.FirstOrDefault(spawnPoint => spawnPoint.Name == name);
        }
    }
}
