/*
 * Tracks the lane or connector point nearest the player and the lane direction there. Start passes
 * the scene's manager to Initialize, which does one brute-force search and lets Update run. From
 * then on FindNearestPoint checks only the current point's nearby points and keeps the closest
 * one. When that point changes, it updates the direction and may raise a lane change.
 * VehicleRespawn recomputes the direction and raises a forced lane update.
 */
using UnityEngine;

public class JALTALORTrafficPlayerFinder : TSPlayerFinder
{
    private bool _initialized;

    /// <summary>
    /// In play mode this draws a line and a sphere to the current point, plus rays along the lane
    /// direction and the car's forward.
    /// </summary>
    public void OnDrawGizmosSelected()
    {
        if (Application.isPlaying)
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawLine(transform.position, currentPoint.point);
            Gizmos.DrawWireSphere(currentPoint.point, 4);

            Gizmos.color = Color.yellow;
            Gizmos.DrawRay(transform.position, _laneDirection.normalized * 5);
            Gizmos.DrawRay(transform.position, transform.forward * 5);
        }
    }

    public void Initialize(TSMainManager currentManager)
    {
        manager = currentManager;
        GetNearestPointBruteSearch();
        _initialized = true;
    }

    protected void UpdateLaneInfo()
    {
        UpdateLaneDirection();

        // A forced update carries only the current lane, connector, point and direction, with none
        // of the previous values that a lane change sends.
        OnForcedLaneUpdating(new LaneChangedEventArgs(laneFound, connectorFound, pointFound, _laneDirection));
    }

    // The direction of the lane or the connector at the point found (at its last point, that of its last stretch).
    private void UpdateLaneDirection()
    {
        // A connector index of -1 means the point lies on the lane itself.
        if (connectorFound != -1)
        {
            // At or past the last point the index is clamped and the direction comes from the
            // final stretch; a one-point connector measures from the lane's end point, and a
            // one-point lane from its starting point. For example, with 4 points and pointFound at
            // 5, the index becomes 3 and the direction is points[3] minus points[2].
            if (pointFound >= manager.lanes[laneFound].connectors[connectorFound].points.Length - 1)
            {
                pointFound = manager.lanes[laneFound].connectors[connectorFound].points.Length - 1;
                if (pointFound == 0)
                {
                    _laneDirection = manager.lanes[laneFound].connectors[connectorFound].points[pointFound].point - manager.lanes[laneFound].EndPoint;
                }
                else
                {
                    _laneDirection = manager.lanes[laneFound].connectors[connectorFound].points[pointFound].point - manager.lanes[laneFound].connectors[connectorFound].points[pointFound - 1].point;
                }
            }
            else
            {
                _laneDirection = manager.lanes[laneFound].connectors[connectorFound].points[pointFound + 1].point - manager.lanes[laneFound].connectors[connectorFound].points[pointFound].point;
            }
        }
        else
        {
            if (pointFound >= manager.lanes[laneFound].points.Length - 1)
            {
                pointFound = manager.lanes[laneFound].points.Length - 1;
                if (pointFound == 0)
                {
                    _laneDirection = manager.lanes[laneFound].points[pointFound].point - manager.lanes[laneFound].StartingPoint;
                }
                else
                {
                    _laneDirection = manager.lanes[laneFound].points[pointFound].point - manager.lanes[laneFound].points[pointFound - 1].point;
                }
            }
            else
            {
                _laneDirection = manager.lanes[laneFound].points[pointFound + 1].point - manager.lanes[laneFound].points[pointFound].point;
            }
        }
    }

    public void VehicleRespawn()
    {
        UpdateLaneInfo();
    }

    protected override void Start()
    {
        Initialize(FindObjectOfType<TSMainManager>());
    }

    protected override void Update()
    {
        if (!_initialized)
        {
            return;
        }

        base.Update();
    }

    protected override void FindNearestPoint()
    {
        // Starts from the squared distance to the current point. Each nearby point is passed to
        // GetNewDistance with the best distance so far, and its result becomes the new distance to
        // beat.
        float distanceSqrMagnitude = (currentPoint.point - transform.position).sqrMagnitude;
        newPoint = currentPoint;

        // The previous lane, connector, point and direction are saved so the lane change event can
        // report both the old and the new position.
        int currentLaneFound = laneFound;
        int currentConnectorFound = connectorFound;
        int currentPointFound = pointFound;
        Vector3 currentLaneDirection = _laneDirection;

        for (int k = 0; k < currentPoint.nearbyPoints.Length; k++)
        {
            int lane = currentPoint.nearbyPoints[k].lane;
            int connector = currentPoint.nearbyPoints[k].connector;
            int pointIndex = currentPoint.nearbyPoints[k].pointIndex;
            distanceSqrMagnitude = GetNewDistance(lane, connector, pointIndex, distanceSqrMagnitude);
        }

        if (currentPoint != newPoint)
        {
            // It has to add the displacement of the new point in the direction of the new lane
            UpdateLaneDirection();

            // The change is reported only within 7 units (squared distance 49); a farther switch
            // still moves currentPoint but raises no event.
            if (distanceSqrMagnitude <= 49)
            {
                OnLaneChanged(new LaneChangedEventArgs(currentLaneFound, currentConnectorFound, currentPointFound, currentLaneDirection, laneFound, connectorFound, pointFound, _laneDirection));
            }
        }

        currentPoint = newPoint;
        CurrentDistanceToPoint = distanceSqrMagnitude;
    }
}
