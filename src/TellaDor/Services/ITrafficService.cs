/*
 * Declares the scene-level traffic contract: intensity control, clearing, and spawn requests for
 * vehicles, crossing entities, accidents, broken cars, trains, overtaking and slow vehicles, and
 * jams. It also declares events for spawns, lane changes, stops, traffic lights and vehicles
 * behind, exposes the factory, spawner and main traffic manager, and answers queries for lane
 * speed, current lane info and lane connectors.
 */
using System.Collections.Generic;
using TellaDor.Vehicle;
using Traffic;
using Traffic.VL;
using UnityEngine;
using VehicleFactory;

namespace TellaDor.Services
{
    /// <summary>
    /// Interface for traffic services for easy testing, we also do not want to
    /// make the service's publiv methods virtual for obvious reasons.
    /// </summary>
    public interface ITrafficService : ISceneService
    {
        event System.Action OnTrafficCleared;
        event System.Action OnCrossingEntityCleared;

        /// <summary>
        /// TrafficIntensity here is a float. It is separate from the TrafficIntensity enum of named
        /// levels in TrafficTypes.
        /// </summary>
        bool TrafficIntensityLocked { get; set; }

        float TrafficIntensity { get; set; }

        void ClearTraffic();

        void ClearCrossingEntities();

        float GetUserLaneSpeed();


        event System.Action<TCrossingEntityType> OnCrossingEntitySpawned;
        event System.Action OnSpawnAccident;
        event System.Action OnSpawnBrokenCar;
        event System.Action<TVehicleType> OnVehicledSpawned;
        event System.Action<float> OnTrafficIntensityChanged;
        event System.Action OnVehicleOvertakingSpawned;
        event System.Action OnTrafficJamCreated;

        void SpawnAccidentByDifficulty(TDifficulty diff);
        void SpawnBrokenCarByDifficulty(TDifficulty diff);
        void SpawnAccidentByDistance(float distance);
        void SpawnBrokenCarByDistance(float distance);
        /// <summary>
        /// Default arguments let callers leave out the type and amount: a car at distance 10, a car
        /// at time 5 (that overload returns a bool), and a pedestrian at distance 50 or at Easy
        /// difficulty.
        /// </summary>
        void SpawnVehicleByDistance(TVehicleType vType = TVehicleType.car, float distance = 10f);
        bool SpawnVehicleByTime(TVehicleType vType = TVehicleType.car, float time = 5f);
        void SpawnCrossingEntityByDistance(TCrossingEntityType cType = TCrossingEntityType.pedestrian, float distance = 50f);
        void SpawnCrossingEntityByDifficulty(TCrossingEntityType cType = TCrossingEntityType.pedestrian, TDifficulty diff = TDifficulty.Easy);
        /// <summary>
        /// There are three lane-indexed spawn forms. The first returns nothing, the second hands
        /// the TSTrafficAI back through out, and the third is an IEnumerator&lt;float&gt; that
        /// reports the entity through a CoroutineResult.
        /// </summary>
        void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex);
        void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex, out TSTrafficAI entity);

        IEnumerator<float> SpawnTrafficEntity(TrafficVehicleInfo.Id trafficentityType, int laneindex, CoroutineResult<TSTrafficAI> output);
        void ReleaseTrafficEntity(TSTrafficAI entity);
        void SpawnTrainInLevelCrossing();
        void SpawnVehicleForOvertaking(float obstacleDistance);
        void SpawnSlowVehicle(float obstacleDistance);
        void CreateTrafficJam();

        ITrafficVehicleFactoryService FactoryService { get; set; }
        SMKTrafficSpawner TrafficSpawner { get; }
        TSMainManager TsMainManager { get; }
        TSLaneConnector GetConnectorBetweenLanes(TSLaneInfo originLane, TSLaneInfo endLane);

        event System.Action<TSLaneInfo> OnUserLaneChange;
        event System.Action<TSPoints> PlacedInPriorityNode;
        event System.Action<TSPoints> StopWatched;
        event System.Action<TSPoints> StopCrossed;
        event System.Action<TSPoints> StopFinished;
        event System.Action<TSTrafficLight> TrafficLightWatched;
        event System.Action<TSTrafficLight> TrafficLightCrossed;
        event System.Action<TSTrafficLight> TrafficLightFinished;
        event System.Action<LaneInfo> NewNodeReached;
        event System.Action<LaneInfo> UpdatedLaneInfo;
        event System.Action<VehicleAroundEventsArg> VehicleBehind;

        LaneInfo CurrentLaneInfo();


        /// <summary>
        /// Places an existing TSTrafficAI instance on a lane rather than spawning one by type.
        /// </summary>
        void SpawnTrafficEntity(TSTrafficAI vehicleAi, int laneindex);

    }
}
