/*
 * Navigation that stays idle until Initialize runs. Initialize caches the transform, AI and ID,
 * appends the ID to the object name, takes lanes from the scene manager when none are set, and
 * sets the occupation length. After each added track it reports whether the current lane has the
 * Ceiling flag.
 */
using System;

internal class JALTALORTrafficNavigator : TSNavigation
{
    private bool _initialized = false;

    public event Action<bool> UnderCeiling;

    protected override void FixedUpdate()
    {
        if (!_initialized)
        {
            return;
        }

        base.FixedUpdate();
    }

    public void Initialize()
    {
        myTransform = transform;

        carControllerAI = GetComponent<TSTrafficAI>();
        myID = GetInstanceID();

        myTransform.name = myTransform.name + "-(" + myID + ")";

        if (lanes == null)
        {
            lanes = (FindObjectOfType(typeof(TSMainManager)) as TSMainManager).lanes;
        }

        SetCarOccupationLength();

        _initialized = true;
    }

    public override void AddNextTrackToPath()
    {
        base.AddNextTrackToPath();

        UnderCeiling?.Invoke(lanes[currentLane].laneAuxInfo.HasValue(TSLaneInfo.LaneTypeInfo.Ceiling));
    }

    private void OnDestroy()
    {
        lanes = null;
    }

}
