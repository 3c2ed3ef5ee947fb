// Stand-in for TSTrafficAI (iTS, Intelligent Traffic System): the traffic car's state, sizes and events that
// the project's subclass reads and sets. No driving AI: iTS steers cars through rigidbody forces and there is
// no physics solver here, so nothing moves the car. The AI's step still tells the car what to do: its general
// calculations read the next point of its lane (its navigation's) and whether a light that is not green rules it,
// and controllerAI raises OnUpdateAI with no steering and either full brake (paused, a car or the player in its
// sensor, that light) or full throttle. The sensor's report (fullStop, set by the subclass's OnTriggerStay) holds
// for one step, as the physics engine reports the stay again at each step. With no path planned, it never turns
// (OnTurnLeft/OnTurnRight).
using System;
using UnityEngine;

public class TSTrafficAI : MonoBehaviour
{
    public delegate void CarSpeedDelegate(out float speed);

    public event Action<float, float, float> OnUpdateAI;
    public event Action<bool> OnTurnLeft;
    public event Action<bool> OnTurnRight;
    public CarSpeedDelegate UpdateCarSpeed;

    public TSLaneInfo.VehicleType myVehicleType;
    public string playerTag = "Player";
    public float carWidth;
    public float carDepth;
    public float myLaneOffsetMin;
    public float myLaneOffsetMax;
    public float offset;
    public float lengthMarginMin;
    public float lengthMarginMax;
    public AudioSource playerDetectedSoundAudioSource;
    public AudioClip[] playerDetectedSoundClips = new AudioClip[0];
    public Animator playerDetectedAnimator;
    public string[] playerDetectedStates = new string[0];
    public Animator playerDetectedAnimationController;
    public string[] playerDetectedAnimations = new string[0];

    protected bool _Initialized;
    protected bool _calculationsEnabled = true;
    protected float _carSpeed;
    protected Color myColor;
    protected Transform myTransform;
    protected TSNavigation _navigateToWaypoints;
    protected Rigidbody[] bodies = new Rigidbody[0];
    protected float myLaneOffset;
    protected bool canPlayPlayerDetectedAudio;
    protected bool canPlayPlayerDetectedAnimator;
    protected bool canPlayPlayerDetectedAnimation;
    protected float lengthMargin;
    protected float halfCarWidth;
    protected float halfCarDepth;
    protected float[] kFriction;
    protected float c;
    protected bool artificiallyStoppped;
    protected bool fullStop;
    private bool lightAhead;

    public float CarSpeed
    {
        get { return _carSpeed; }
    }

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
    }

    protected virtual void FixedUpdate()
    {
    }

    public virtual void Pause()
    {
        artificiallyStoppped = true;
    }

    public virtual void Resume()
    {
        artificiallyStoppped = false;
    }

    protected virtual void OnTriggerStay(Collider colInfo)
    {
    }

    protected void GeneralCalculations()
    {
        var next = _navigateToWaypoints != null ? _navigateToWaypoints.NextPoint : null;
        lightAhead = next != null && next.trafficLight != null && next.trafficLight.currentLight != null
            && next.trafficLight.currentLight.lightType != TSTrafficLight.LightType.Green;
    }

    protected void controllerAI()
    {
        var stop = artificiallyStoppped || fullStop || lightAhead;
        fullStop = false;
        if (OnUpdateAI != null)
        {
            OnUpdateAI(0f, stop ? 1f : 0f, stop ? 0f : 1f);
        }
    }

    protected void IRDSWheelsCenter()
    {
    }

    protected void SetCarSizeAndReferencePoints()
    {
    }

    protected void CreatePlayerSensor()
    {
    }
}
