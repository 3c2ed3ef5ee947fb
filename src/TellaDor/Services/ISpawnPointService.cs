using UnityEngine;
using Zenject;

namespace TellaDor.Services {
    /// <summary>
    /// Service to manage the spawnpoints.
    /// </summary>
    public interface ISpawnPointService : ISceneService {
        SpawnPointDescriptor CurrentSpawnPoint { get; }

        void RegisterZone(SpawnZoneDescriptor zone);

		/// <summary>
		/// TrainingManager spawn points are kept separate from SpawnPointDescriptor entries and
		/// have their own lookups by index or name.
		/// </summary>
		void RegisterTrainingManagerSpawnPoint( global::TrainingManager.TMSpawnPoint spawnPoint);

        /// <summary>
        /// Obtains next valid spawn point
        /// </summary>
		SpawnPointDescriptor NextSpawnPoint ();

        /// <summary>
        /// Gets the spawn point identifier by identifier.
        /// </summary>
        /// <returns>The spawn point identifier by identifier.</returns>
        /// <param name="id">Identifier.</param>
        SpawnPointDescriptor GetSpawnPointByIndex(int id);

        /// <summary>
        /// Gets the spawn point default.
        /// </summary>
        /// <returns>The spawn point default.</returns>
        SpawnPointDescriptor GetSpawnPointDefault();
        
		SpawnPointDescriptor NearestSpawnPoint (Transform target);

		global::TrainingManager.TMSpawnPoint GetTmSpawnPointByIndex( int id);

        global::TrainingManager.TMSpawnPoint GetTmSpawnPointByName(string name);
        
    }
}
