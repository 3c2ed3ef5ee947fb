/*
 * Implements ITrafficService and IRebootable with fixed, inert behaviour. It reports itself ready
 * at all times, announces readiness synchronously as soon as InitializeInScene is called, and
 * keeps no traffic state beyond a few plain properties. Queries that return values give neutral
 * results, such as a zero lane speed or a null connector. None of the declared traffic events is
 * raised by this class. The one lookup it performs is TsMainManager, which searches the loaded
 * scenes for a TSMainManager on first read and caches what it finds.
 */
using System;
using System.Collections.Generic;
using TellaDor;
using TellaDor.Services;
using UnityEngine;

public class FakeTrafficService : ITrafficService, IRebootable
{
    /// <summary>
    /// Fixed name, the same for every instance.
    /// </summary>
    public string ServiceName => "FakeTrafficService";
    /// <summary>
    /// True from construction, so readiness checks pass even before InitializeInScene runs.
    /// </summary>
    public bool IsServiceReady => true;
    
    /// <summary>
    /// Raised only from InitializeInScene; a handler added after that call is never invoked, though
    /// IsServiceReady already reports true.
    /// </summary>
    public event ServiceReady OnServiceReady;
    /// <summary>
    /// Both accessors throw NotSupportedException, so any += or -= on this event fails; code that
    /// subscribes to the failure event of every service generically must skip this one or catch the
    /// exception.
    /// </summary>
    public event ServiceInitializationFailed OnServiceFailed
    {
        add => throw new NotSupportedException();
        remove => throw new NotSupportedException();
    }
    
    /// <summary>
    /// The configuration argument is ignored; readiness is signalled on the calling thread before
    /// this method returns.
    /// </summary>
    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        // The null check covers the case of no subscribers, where invoking the delegate would
        // throw NullReferenceException.
        if (OnServiceReady != null)
        {
            OnServiceReady(this);
        }
    }
    
    public void OnExerciseEndInScene()
    {
        // Nothing to do here
    }
    
    public void FinalizeInScene()
    {
        // Nothing to do here
    }

    
    /// <summary>
    /// Plain auto-properties: assigning TrafficIntensity does not raise OnTrafficIntensityChanged,
    /// and nothing in this class reads TrafficIntensityLocked.
    /// </summary>
    public bool TrafficIntensityLocked { get; set; }
    public float TrafficIntensity { get; set; }
    public void SetTrafficIntensity(float intensity)
    {
        throw new System.NotImplementedException();
    }
    public void ClearTraffic()
    {
        throw new System.NotImplementedException();
    }
    public void ClearCrossingEntities()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Returns 0 regardless of where the user vehicle is.
    /// </summary>
    public float GetUserLaneSpeed()
    {
        return 0;
    }
    public event Action OnTrafficCleared;
    public event Action OnCrossingEntityCleared;
    public event Action<TCrossingEntityType> OnCrossingEntitySpawned;
    public event Action OnSpawnAccident;
    public event Action OnSpawnBrokenCar;
    public event Action<TVehicleType> OnVehicledSpawned;
    public event Action<float> OnTrafficIntensityChanged;
    public event Action<TSLaneInfo> OnUserLaneChange;
    public event Action<TSLaneInfo, int> OnUserStopSpot;
    public event Action<TSLaneInfo, int> OnUserStopNextNodeEnter;
    public event Action<TSTrafficLight, int> OnUserTrafficLightEnter;
    public event Action<TSTrafficLight, int> OnUSerTrafficLightNextNodeEnter;
    public event Action<TSLaneInfo, int> OnReservedNodeStep;
    public event Action<TSLaneInfo, int> OnUserYieldSpot;
    public event Action<TSLaneInfo, int> OnUserYieldNextNodeEnter;
    public event Action<TSPoints> PlacedInPriorityNode;
    public event Action<TSPoints> StopWatched;
    public event Action<TSPoints> StopCrossed;
    public event Action<TSPoints> StopFinished;
    public event Action<TSTrafficLight> TrafficLightWatched;
    public event Action<TSTrafficLight> TrafficLightCrossed;
    public event Action<TSTrafficLight> TrafficLightFinished;
    public event Action<LaneInfo> NewNodeReached;
    public event Action<VehicleAroundEventsArg> VehicleBehind;
    public void SpawnTrafficEntity(TSTrafficAI vehicleAi, int laneindex)
    {
        throw new System.NotImplementedException();
    }
    public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, Vector3 pos, Quaternion rot, int laneIndex, int pointIndex, out TSTrafficAI entity)
    {
        throw new System.NotImplementedException();
    }
    public event Action<LaneInfo> UpdatedLaneInfo;
    public event Action OnVehicleOvertakingSpawned;
    public event Action OnTrafficJamCreated;
    public void SpawnAccidentByDistance(float distance)
    {
        throw new System.NotImplementedException();
    }
    public void SpawnBrokenCarByDistance(float distance)
    {
        throw new System.NotImplementedException();
    }
    public void SpawnAccidentByDifficulty(TDifficulty diff)
    {
        throw new System.NotImplementedException();
    }
    public void SpawnBrokenCarByDifficulty(TDifficulty diff)
    {
        throw new System.NotImplementedException();
    }
    public void GetPositionRelativeToUserVehicle(float distance, out Vector3? position, out Quaternion? rotation)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// In C# the default argument values used depend on the static type of the reference, so a call
    /// made through ITrafficService takes the interface's defaults rather than the car type and 50
    /// written here.
    /// </summary>
    public void SpawnVehicleByDistance(TVehicleType vType = TVehicleType.car, float distance = 50)
    {
        throw new System.NotImplementedException();
    }
    public void SpawnCrossingEntityByDistance(TCrossingEntityType cType = TCrossingEntityType.pedestrian, float distance = 50)
    {
        throw new System.NotImplementedException();
    }
    public void SpawnCrossingEntityByDifficulty(TCrossingEntityType cType = TCrossingEntityType.pedestrian, TDifficulty diff = TDifficulty.Easy)
    {
        throw new System.NotImplementedException();
    }
    public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex)
    {
        throw new System.NotImplementedException();
    }
    public void SpawnTrafficEntity(TSLaneInfo.VehicleType trafficentityType, int laneindex, out TSTrafficAI entity)
    {
        throw new System.NotImplementedException();
    }

    public System.Collections.Generic.IEnumerator<float> SpawnTrafficEntity(VehicleFactory.TrafficVehicleInfo.Id trafficentityType, int laneindex, CoroutineResult<TSTrafficAI> output)
    {
        throw new NotImplementedException();
    }
    public System.Collections.Generic.IEnumerator<float> SpawnTrafficEntity(VehicleFactory.TrafficVehicleInfo.Id trafficentityType, Vector3 pos, Quaternion rot, int laneindex, int pointIndex, CoroutineResult<TSTrafficAI> output)
    {
        throw new NotImplementedException();
    }

    public SMKTrafficSpawner TrafficSpawner { get; private set; }

    public void ReleaseTrafficEntity(TSTrafficAI entity)
    {
        throw new System.NotImplementedException();
    }
    public void SpawnSlowVehicle(float obstacleDistance)
    {
        throw new NotImplementedException();
    }

    public void CreateTrafficJam()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Cache for the manager found by TsMainManager; it starts null and is filled on the first
    /// successful search.
    /// </summary>
    TSMainManager _tsMainManager;
    public TSMainManager TsMainManager {
        get
        {
            // UnityEngine.Object converts to false when it is null or already destroyed, so a
            // cached manager destroyed together with its scene causes a fresh search instead of
            // being returned.
            if (_tsMainManager) return _tsMainManager;

            // FindObjectsOfType returns only active objects in the loaded scenes and allocates a
            // new array on each call, so this cost is paid on every read while no manager exists.
            TSMainManager[] ts = UnityEngine.Object.FindObjectsOfType<TSMainManager>();
            // The loop returns on its first element, so when several managers exist the first one
            // in the returned array is cached; Unity does not guarantee that order.
            foreach (var manager in ts)
                return _tsMainManager = manager;

            // The null result is not cached, so the next read searches again.
            return null; // Has not found it yet
        }
    }

    /// <summary>
    /// Settable from outside; nothing in this class reads it.
    /// </summary>
    public VehicleFactory.ITrafficVehicleFactoryService FactoryService { get; set; }

    public bool SpawnVehicleByTime(TVehicleType vType = TVehicleType.car, float time = 5.0f)
    {
        throw new System.NotImplementedException();

    }
    /// <summary>
    /// Returns null for any pair of lanes, including when both arguments are the same lane.
    /// </summary>
    public TSLaneConnector GetConnectorBetweenLanes(TSLaneInfo originLane, TSLaneInfo endLane)
    {
        return null;
    }
    public LaneInfo CurrentLaneInfo()
    {
        throw new System.NotImplementedException();
    }

    public void SpawnTrainInLevelCrossing()
    {
        throw new NotImplementedException();
    }
    public void SpawnVehicleForOvertaking(float obstacleDistance)
    {
        throw new NotImplementedException();
    }
    /// <summary>
    /// Explicit interface implementation, so it is reachable only through a reference typed as
    /// IRebootable.
    /// </summary>
    System.Collections.IEnumerator IRebootable.Reboot()
    {
        throw new System.NotImplementedException();
    }
}
