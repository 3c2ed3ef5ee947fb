using System.Collections.Generic;
using UnityEngine;
using Zenject;

/// <summary>
/// Spawner of the traffic cars around the user vehicle (it rides as a child of the vehicle). Every refresh time it
/// parks at unusedCarsPosition the cars farther than the max distance, and places parked cars on points of the lanes of
/// the traffic manager between the closer range and the max distance until Amount cars are on the road. A lower Amount
/// parks the cars on the road beyond it.
/// </summary>
public class SMKTrafficSpawner : MonoBehaviour
{
    private const int PlacementTries = 20;

    public TSMainManager manager;
    public DiContainer Container;
    public bool initializeOnStart = true;
    public int totalAmountOfCars;
    public Vector3 unusedCarsPosition;

    /// <summary>Cars to keep on the road</summary>
    public int Amount
    {
        get { return _amount; }
        set
        {
            _amount = value;
            int onRoad = 0;
            foreach (GameObject car in _cars)
            {
                if (car.activeSelf && ++onRoad > _amount) Park(car);
            }
        }
    }

    private int _amount;
    private float _maxDistance;
    private float _closerRange;
    private float _refreshTime;
    private List<GameObject> _cars = new List<GameObject>();
    private bool _initialized;
    private float _nextRefresh;

    public void SetSettings(TrafficSetting setting)
    {
        totalAmountOfCars = setting.totalAmountOfCars;
        Amount = setting.amount;
        _maxDistance = setting.maxDistance;
        _closerRange = setting.closerRange;
        _refreshTime = setting.refreshTime;
    }

    private void Start()
    {
        if (initializeOnStart)
        {
            InitializeMe(_cars);
        }
    }

    /// <summary>Takes the cars to spawn, all parked</summary>
    public void InitializeMe(List<GameObject> cars)
    {
        _cars = cars;
        RemoveAllCars();
        _initialized = true;
    }

    /// <summary>Parks every car</summary>
    public void RemoveAllCars()
    {
        foreach (GameObject car in _cars)
        {
            Park(car);
        }
    }

    private void Update()
    {
        if (!_initialized || manager == null || Time.time < _nextRefresh)
        {
            return;
        }
        _nextRefresh = Time.time + _refreshTime;

        int onRoad = 0;
        foreach (GameObject car in _cars)
        {
            if (!car.activeSelf) continue;
            if (Vector3.Distance(car.transform.position, transform.position) > _maxDistance) Park(car);
            else onRoad++;
        }

        foreach (GameObject car in _cars)
        {
            if (onRoad >= Amount) break;
            if (car.activeSelf) continue;
            if (!Place(car)) break;
            onRoad++;
        }
    }

    private void Park(GameObject car)
    {
        car.transform.position = unusedCarsPosition;
        car.SetActive(false);
    }

    /// <summary>Places the car on a random point in range of a lane that its kind of vehicle may drive, heading along the lane</summary>
    private bool Place(GameObject car)
    {
        if (manager.lanes.Length == 0) return false;

        TSTrafficAI ai = car.GetComponent<TSTrafficAI>();
        for (int i = 0; i < PlacementTries; i++)
        {
            int laneIndex = Random.Range(0, manager.lanes.Length);
            TSLaneInfo lane = manager.lanes[laneIndex];
            if (lane.points.Length < 2 || (ai != null && (lane.vehicleType & ai.myVehicleType) == 0)) continue;

            int index = Random.Range(0, lane.points.Length - 1);
            Vector3 point = lane.points[index].point;
            float distance = Vector3.Distance(point, transform.position);
            if (distance < _closerRange || distance > _maxDistance) continue;

            car.transform.position = point;
            car.transform.rotation = Quaternion.LookRotation(lane.points[index + 1].point - point);
            SetOnLane(car, laneIndex, index);
            car.SetActive(true);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Gives a traffic car placed on a point of a lane its place in the network (the lane is the first track of its
    /// navigation's path, which follows the lane from that point) and lets its AI drive.
    /// </summary>
    public static void SetOnLane(GameObject car, int lane, int point)
    {
        TSNavigation navigation = car.GetComponent<TSNavigation>();
        if (navigation != null)
        {
            navigation.currentLane = lane;
            navigation.currentWaypoint = point;
            navigation.AddNextTrackToPath();
        }

        TSTrafficAI ai = car.GetComponent<TSTrafficAI>();
        if (ai != null) ai.Resume();
    }
}
