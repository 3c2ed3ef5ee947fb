/*
 * Declares vehicle spawn requests: default, by index, at the nearest point, and networked by
 * distance or by position and rotation.
 */
using UnityEngine;

namespace TellaDor.Services
{
    public interface IVehicleSpawnerService : ISceneService
    {
        void RequestSpawn();

        void RequestSpawnAt(int index);
        void SpawnToTheNearestPoint();
        void NetRequestSpawnAtDistance(float distance);
        void NetRequestSpawnAt(Vector3 position, Quaternion rotation);
    }
}
