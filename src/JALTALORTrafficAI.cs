/*
 * Traffic car AI whose setup comes from an explicit Initialize call rather than from Awake or
 * Start. FixedUpdate does nothing until Initialize has run and calculations are enabled. After
 * that it reads the car speed through the optional callback, then runs the general calculations
 * and the controller, in that order. Pause and Resume toggle a stop flag. A player or another
 * traffic car inside the trigger forces a full stop.
 */
using System;

using UnityEngine;

public class JALTALORTrafficAI : TSTrafficAI
{
    private bool _initializeOnStart;

    public bool  InitializeOnStart
    {
        get { return _initializeOnStart; }
        set { _initializeOnStart = value; }
    }

    /// <summary>
    /// These empty overrides keep the base Awake and Start bodies from running.
    /// </summary>
    public override void Awake()
    {
    }

    public override void Start()
    {
    }

    protected override void FixedUpdate()
    {
        if (_Initialized && _calculationsEnabled)
        {
            if (UpdateCarSpeed != null) UpdateCarSpeed(out _carSpeed);

            GeneralCalculations();

            controllerAI();
        }
    }

    public void Initialize()
    {
        myColor = new Color(UnityEngine.Random.Range(0.0f, 1f), UnityEngine.Random.Range(0.0f, 1f), UnityEngine.Random.Range(0.0f, 1f));
        myTransform = transform;
        _navigateToWaypoints = gameObject.GetComponent<TSNavigation>();

        IRDSWheelsCenter();

        bodies = GetComponentsInChildren<Rigidbody>();

        myLaneOffset = UnityEngine.Random.Range(myLaneOffsetMin, myLaneOffsetMax);

        canPlayPlayerDetectedAudio = playerDetectedSoundAudioSource != null && (playerDetectedSoundClips.Length != 0 || playerDetectedSoundAudioSource.clip != null);
        canPlayPlayerDetectedAnimator = playerDetectedAnimator != null && playerDetectedStates.Length != 0;
        canPlayPlayerDetectedAnimation = playerDetectedAnimationController != null && playerDetectedAnimations.Length != 0;

        lengthMargin = UnityEngine.Random.Range(lengthMarginMin, lengthMarginMax);

        SetCarSizeAndReferencePoints();

        CreatePlayerSensor();

        // The steps above run on every call, so calling Initialize again picks a new color, lane
        // offset and length margin and rebuilds the player sensor. The steps below run only once.
        if (_Initialized) return;

        _Initialized = true;

        halfCarWidth = carWidth / 2.0f;
        halfCarDepth = carDepth / 2.0f;

        kFriction = new float[2];
        kFriction[0] = 1.0f;
        kFriction[1] = 0.4f;

        c = kFriction[1] * -Physics.gravity.y;

        _Initialized = true;
    }

    public override void Pause()
    {
        artificiallyStoppped = true;
    }

    public override void Resume()
    {
        artificiallyStoppped = false;
    }

    public void SetPoliceEmergency()
    {
        myLaneOffset = offset;
    }

    protected override void OnTriggerStay(Collider colInfo)
    {
        // Only the player's tag and the TrafficCar tag stop this car and reach the base handler;
        // any other collider is ignored.
        if (colInfo.tag == playerTag || colInfo.tag == "TrafficCar")
        {
            if (!fullStop)
            {
                fullStop = true;
            }

            base.OnTriggerStay(colInfo);
        }
    }
}
