// Stand-in for TSPlayerFinder (iTS, Intelligent Traffic System): finds the network point nearest to the
// player's car (a search over the lanes' and connectors' points, then over the found point's neighbours
// each frame) and raises LaneChanged when the player moves to another lane.
using System;
using UnityEngine;

public class LaneChangedEventArgs : EventArgs
{
    public LaneChangedEventArgs(int lane, int connector, int point, Vector3 direction)
        : this(lane, connector, point, direction, lane, connector, point, direction)
    {
    }

    public LaneChangedEventArgs(int previousLane, int previousConnector, int previousPoint, Vector3 previousDirection, int lane, int connector, int point, Vector3 direction)
    {
        PreviousLane = previousLane;
        PreviousConnector = previousConnector;
        PreviousPoint = previousPoint;
        PreviousDirection = previousDirection;
        Lane = lane;
        Connector = connector;
        Point = point;
        Direction = direction;
    }

    public int PreviousLane { get; private set; }
    public int PreviousConnector { get; private set; }
    public int PreviousPoint { get; private set; }
    public Vector3 PreviousDirection { get; private set; }
    public int Lane { get; private set; }
    public int Connector { get; private set; }
    public int Point { get; private set; }
    public Vector3 Direction { get; private set; }
}

public class TSPlayerFinder : MonoBehaviour
{
    public event EventHandler<LaneChangedEventArgs> LaneChanged;
    public event EventHandler<LaneChangedEventArgs> ForcedLaneUpdating;

    public float DistanceMargin;

    protected TSMainManager manager;
    protected TSPoints currentPoint;
    protected TSPoints newPoint;
    protected int laneFound;
    protected int connectorFound = -1;
    protected int pointFound;
    protected Vector3 _laneDirection;

    public float CurrentDistanceToPoint { get; protected set; }

    protected virtual void Start()
    {
        manager = FindObjectOfType<TSMainManager>();
        if (manager != null)
        {
            GetNearestPointBruteSearch();
        }
    }

    protected virtual void Update()
    {
        if (currentPoint != null)
        {
            FindNearestPoint();
        }
    }

    // Looks at every point of every lane and connector.
    protected void GetNearestPointBruteSearch()
    {
        currentPoint = null;
        var distance = float.MaxValue;
        for (var lane = 0; lane < manager.lanes.Length; lane++)
        {
            distance = GetNewDistance(manager.lanes[lane].points, lane, -1, distance);
            for (var connector = 0; connector < manager.lanes[lane].connectors.Length; connector++)
            {
                distance = GetNewDistance(manager.lanes[lane].connectors[connector].points, lane, connector, distance);
            }
        }
        currentPoint = newPoint;
        CurrentDistanceToPoint = distance;
    }

    // Looks at the current point's neighbours.
    protected virtual void FindNearestPoint()
    {
        var distance = (currentPoint.point - transform.position).sqrMagnitude;
        newPoint = currentPoint;
        var previousLane = laneFound;
        var previousConnector = connectorFound;
        var previousPoint = pointFound;
        for (var k = 0; k < currentPoint.nearbyPoints.Length; k++)
        {
            var nearby = currentPoint.nearbyPoints[k];
            distance = GetNewDistance(nearby.lane, nearby.connector, nearby.pointIndex, distance);
        }
        if (laneFound != previousLane)
        {
            OnLaneChanged(new LaneChangedEventArgs(previousLane, previousConnector, previousPoint, _laneDirection, laneFound, connectorFound, pointFound, _laneDirection));
        }
        currentPoint = newPoint;
        CurrentDistanceToPoint = distance;
    }

    // The squared distance to the given point if it is nearer than sqrDistance (which it then finds), else sqrDistance.
    protected float GetNewDistance(int lane, int connector, int pointIndex, float sqrDistance)
    {
        var points = connector == -1 ? manager.lanes[lane].points : manager.lanes[lane].connectors[connector].points;
        var distance = (points[pointIndex].point - transform.position).sqrMagnitude;
        if (distance < sqrDistance)
        {
            newPoint = points[pointIndex];
            laneFound = lane;
            connectorFound = connector;
            pointFound = pointIndex;
            return distance;
        }
        return sqrDistance;
    }

    private float GetNewDistance(TSPoints[] points, int lane, int connector, float sqrDistance)
    {
        for (var i = 0; i < points.Length; i++)
        {
            sqrDistance = GetNewDistance(lane, connector, i, sqrDistance);
        }
        return sqrDistance;
    }

    protected void OnLaneChanged(LaneChangedEventArgs args)
    {
        if (LaneChanged != null)
        {
            LaneChanged(this, args);
        }
    }

    protected void OnForcedLaneUpdating(LaneChangedEventArgs args)
    {
        if (ForcedLaneUpdating != null)
        {
            ForcedLaneUpdating(this, args);
        }
    }
}
