// Stand-in for TSNavigation (iTS, Intelligent Traffic System): the traffic car's place in the network (its
// lane and point, the lanes it knows) that the project's subclass reads and a spawner sets; each physics step it
// follows the car along its lane (the next point becomes the current one once the car is nearer to it); it plans
// no path beyond the lane (there is no driving AI).
using UnityEngine;

public class TSNavigation : MonoBehaviour
{
    protected Transform myTransform;
    protected TSTrafficAI carControllerAI;
    protected int myID;
    protected TSLaneInfo[] lanes;
    public int currentLane;
    public int currentWaypoint;

    protected virtual void FixedUpdate()
    {
        if (lanes == null || currentLane >= lanes.Length)
        {
            return;
        }
        var points = lanes[currentLane].points;
        while (currentWaypoint + 1 < points.Length
            && (points[currentWaypoint + 1].point - transform.position).sqrMagnitude < (points[currentWaypoint].point - transform.position).sqrMagnitude)
        {
            currentWaypoint++;
        }
    }

    // The point of the lane after the car's (null at the lane's end).
    public TSPoints NextPoint
    {
        get
        {
            if (lanes == null || currentLane >= lanes.Length || currentWaypoint + 1 >= lanes[currentLane].points.Length)
            {
                return null;
            }
            return lanes[currentLane].points[currentWaypoint + 1];
        }
    }

    public virtual void AddNextTrackToPath()
    {
    }

    protected void SetCarOccupationLength()
    {
    }
}
