// Stand-in for TSSimpleCar (iTS, Intelligent Traffic System): the traffic car's body, wheels, lights and
// audio that the project's subclass sets up, and the handlers of its AI's events (they keep the last
// steering, brake and throttle). No physics solver here: nothing moves the car.
using UnityEngine;

public class TSSimpleCar : MonoBehaviour
{
    public WheelCollider[] FrontWheels = new WheelCollider[0];
    public WheelCollider[] BackWheels = new WheelCollider[0];
    public Transform CoM;
    public GameObject turnLeftLight;
    public GameObject turnRightLight;
    public Shader brakeLightsShader;
    public bool superSimplePhysics;
    public bool engineAudioEnabled = true;

    protected Transform myTransform;
    protected Rigidbody body;
    protected Rigidbody[] bodies = new Rigidbody[0];
    protected Transform[] frontWheels = new Transform[0];
    protected Transform[] rearWheels = new Transform[0];
    protected TSTrafficAI trafficAI;
    protected AudioSource audioSource;
    protected bool blinking;
    protected float steering;
    protected float brake;
    protected float throttle;

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    protected virtual void FixedUpdate()
    {
    }

    protected virtual void OnEnable()
    {
    }

    public virtual void BrakeLight(float myAccel)
    {
    }

    protected void OnAIUpdate(float steering, float brake, float throttle)
    {
        this.steering = steering;
        this.brake = brake;
        this.throttle = throttle;
    }

    protected void UpdateCarSpeed(out float speed)
    {
        speed = body != null ? body.velocity.magnitude : 0f;
    }

    protected virtual void OnTurnLeft(bool isTurning)
    {
    }

    protected virtual void OnTurnRight(bool isTurning)
    {
    }
}
