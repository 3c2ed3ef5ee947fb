// Stand-in for the road network of iTS (Intelligent Traffic System): TSMainManager holds the lanes; lanes,
// connectors and points are plain data (positions, links, types, the light or stop sign at a point, the car that
// reserved it) that the scene or the host fills in.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TSMainManager : MonoBehaviour
{
    public TSLaneInfo[] lanes = new TSLaneInfo[0];
}

[Serializable]
public class TSLaneInfo
{
    // A mask of the vehicles allowed in the lane, one bit a kind of vehicle (iTS's bits).
    [Flags]
    public enum VehicleType
    {
        Bus = 2,
        Light = 4,
        Medium = 8,
        Heavy = 16,
        Pedestrians = 128
    }

    // Bit indices: laneAuxInfo holds 1 << index for each one that applies (EnumUtils.HasValue reads it so).
    public enum LaneTypeInfo
    {
        Bridge,
        Ceiling
    }

    public TSPoints[] points = new TSPoints[0];
    public TSLaneConnector[] connectors = new TSLaneConnector[0];
    public List<Vector3> middlePoints = new List<Vector3>();
    public VehicleType vehicleType;
    public LaneTypeInfo laneAuxInfo;
    public int laneLinkLeft = -1;
    public int laneLinkRight = -1;
    public float maxSpeed;
    public int localizedMaxSpeed;

    public Vector3 StartingPoint { get; set; }

    public Vector3 EndPoint { get; set; }
}

[Serializable]
public class TSLaneConnector
{
    public enum Direction
    {
        Straight,
        Left,
        Right
    }

    public TSPoints[] points = new TSPoints[0];
    public List<Vector3> middlePoints = new List<Vector3>();
    public Direction direction;
    public int nextLane;
}

[Serializable]
public class TSPoints
{
    // A point of the network near this one: its lane, its connector (-1 for the lane itself) and its index.
    [Serializable]
    public class NearbyPoint
    {
        public int lane;
        public int connector = -1;
        public int pointIndex;
    }

    public Vector3 point;
    public NearbyPoint[] nearbyPoints = new NearbyPoint[0];
    public TSTrafficAI carwhoReserved;

    // The traffic light that rules the point (a car waits before it while the light is not green), and whether a
    // stop sign stands at it.
    public TSTrafficLight trafficLight;
    public bool stop;
}
