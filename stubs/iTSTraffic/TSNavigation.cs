// Stand-in for TSNavigation (iTS, Intelligent Traffic System): the traffic car's place in the network (its
// lane, the lanes it knows) that the project's subclass reads; it plans no path (there is no driving AI).
using UnityEngine;

public class TSNavigation : MonoBehaviour
{
    protected Transform myTransform;
    protected TSTrafficAI carControllerAI;
    protected int myID;
    protected TSLaneInfo[] lanes;
    protected int currentLane;

    protected virtual void FixedUpdate()
    {
    }

    public virtual void AddNextTrackToPath()
    {
    }

    protected void SetCarOccupationLength()
    {
    }
}
