/*
 * Defines two traffic configurations used as scenery settings. TrafficSetting holds the vehicle
 * mix by proportion, the prefabs for crashes, broken cars, crossing entities and emergency cars,
 * and numeric spawn tuning, with defaults assigned in its constructor. TrafficSpeedsSetting holds
 * a list of id and speed pairs.
 */
using System.Collections.Generic;
using Assets.tellador.CommonTools.Utils;
using TellaDor.Services;
using TellaDor.Services.SceneryService;
using UnityEngine;
using VehicleFactory;

/// <summary>
/// Adds a menu entry that creates a new asset named TrafficSetting.asset; order 2000 sets where
/// that entry sits in the menu.
/// </summary>
[CreateAssetMenu(fileName = "TrafficSetting.asset", menuName = "ScenerySetting/Traffic Setting", order = 2000)]
[System.Serializable]
public class TrafficSetting : ScenerySetting
{

    /// <summary>
    /// One row of the vehicle mix: a vehicle id and its share.
    /// </summary>
    [System.Serializable]
    public class AIVehicleProportion
    {
        public TrafficVehicleInfo.Id Id;

        /// <summary>
        /// Range limits the inspector slider for each row to 0 through 100. The tooltip says the
        /// proportions together must not exceed 100, but nothing in this file checks that sum.
        /// </summary>
        [Range(0, 100)] [Tooltip("La suma de las proporciones no debe superar 100")]
        public int Proportion;

        /// <summary>
        /// The tooltip describes this value as the vehicles spawned in the scene with this amount
        /// and proportion.
        /// </summary>
        [Tooltip("Vehículos spawneados en la escena con esta cantidad y proporción")] [ReadOnly]
        public float VehiclesInScene;
    }


    [SerializeField] private List<AIVehicleProportion> _vehiclesIds;
    /// <summary>
    /// Returns the serialized list itself, so edits made through this property change the asset's
    /// data.
    /// </summary>
    public List<AIVehicleProportion> VehiclesIds => _vehiclesIds;
    [SerializeField] GameObject _crashPrefab;
    public GameObject CrashPrefab { get => _crashPrefab; set => _crashPrefab = value; }
    [SerializeField] GameObject _brokenCarPrefab;
    public GameObject BrokenCarPrefab { get => _brokenCarPrefab; set => _brokenCarPrefab = value; }
    [SerializeField] List<GameObject> _crossingEntities;
    public List<GameObject> CrossingEntities { get => _crossingEntities; set => _crossingEntities = value; }
    [SerializeField] List<GameObject> _emergencyCars;
    public List<GameObject> EmergencyCars { get => _emergencyCars; set => _emergencyCars = value; }
    public int totalAmountOfCars;
    public int amount;
    public float maxDistance;
    public float offset;
    public float closerRange;
    public float refreshTime;
    public bool respawnIfUpSideDown;
    public float respawnUpSideDownTime;
    public float respawnAltitude;
    public bool disableMultiThreading;
    /// <summary>
    /// Unity uses these constructor values as defaults for a newly created asset, and serialized
    /// values replace them when an existing asset loads. For example, amount starts at 40, and
    /// unusedCarsPosition starts at 50000 on each axis.
    /// </summary>
    public TrafficSetting()
    {
        _vehiclesIds = new List<AIVehicleProportion>();
        totalAmountOfCars = 40; 
        amount = 40;
        maxDistance = 445;
        offset = 5;
        closerRange = 25;
        refreshTime = 0.02f;
        unusedCarsPosition = new Vector3(50000, 50000, 50000);
        respawnIfUpSideDown = true;
        respawnUpSideDownTime = 2;
        respawnAltitude = 0.3f;
        globalPointOffset = Vector3.zero;
        carsCheckedPerFrame = 40;
        initialNotSpawningRadius = 10;

    }
    public int carsCheckedPerFrame;
    public float initialNotSpawningRadius;
}

/// <summary>
/// Has no asset menu entry of its own. Nothing here prevents two entries from sharing an id.
/// </summary>
public class TrafficSpeedsSetting : ScenerySetting
{
    [System.Serializable]
    public struct TrafficSpeeds
    {
        public int id;
        public int speed;
    }
    public List<TrafficSpeeds> speeds;
    
}
