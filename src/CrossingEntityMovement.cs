/*
 * Moves a pooled crossing entity forward at a set speed, keeps it on the ground and returns it to
 * its pool after a timeout. Injection starts ground-following only in simulation mode and
 * otherwise disables the component. Active stores the pool parent and, half a second later,
 * restarts ground-following and schedules the return; a hit from the user vehicle stops it, hands
 * it to physics and shortens the return to three seconds. OnDisable resets the stop flag and
 * physics and parks the entity at the configured unused position.
 */
using System.Collections;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using UnityEngine;
using Zenject;

public class CrossingEntityMovement : MonoBehaviour
{
    public float kmhSpeed = 0; //1m/s = 3.6 km/h
    public bool autoDestroy = true;
    public Animator Animator { get; private set; }
    /// <summary>
    /// Shared by every instance, so changing it alters the delay used by later DestroyByTime calls
    /// on all entities.
    /// </summary>
    public static float Autodestroy_time { get { return autodestroy_time; } set { autodestroy_time = value; } }
    public TCrossingEntityType Type;
    private static float autodestroy_time = 15;
    
    /// <summary>
    /// Largest angle in degrees between the entity's up axis and the ground normal that it will
    /// tilt to match; steeper ground makes it stand upright instead.
    /// </summary>
    [SerializeField, Range(0, 360)]
    private float _angleTolerance = 40;

    private const float COLLISION_DESTROY_TIME = 3f;

    [Inject] ISimulatorModes _simMode;
    [Inject] IGameObjectCreationService _gameObjectCreationService;
    [Inject] IConfiguration _configuration;

    private bool _stop;

    public bool AutoDestroy
    {
        get
        {
            return autoDestroy;
        }
        set
        {
            autoDestroy = value;
        }
    }

    public bool Stop
    {
        get
        {
            return this._stop;
        }
        set
        {
            this._stop = value;
        }
    }

    public void StopAnimation()
    {
        if (Animator != null)
        {
            Animator.StopPlayback();
        }
    }

    GameObject entitiesPool;

    protected void Awake()
    {
        this.Animator = this.GetComponentInChildren<Animator>();
    }

    [Inject]
    void PostInjetc()
    {
        if (IsProductWithTraffic())
        {
            StartCoroutine(this.UpdateYPosition());
        }
        else
        {
            this.enabled = false;
        }
    }

    public void Active(GameObject parent)
    {
        entitiesPool = parent;
        // Invoke resolves the method by name, so renaming InitCoroutine breaks activation without
        // a compile error.
        Invoke("InitCoroutine", 0.5f);

    }

    public void InitCoroutine()
    {
        // Clears any running ground-follow loop first so repeated activation never runs two at
        // once.
        StopAllCoroutines();
        StartCoroutine(UpdateYPosition());
        DestroyByTime();
    }

    public void DestroyByTime()
    {
        autoDestroy = true;
        // Cancelling first restarts the timer instead of stacking a second return.
        CancelInvoke("DestroyEntity");
        Invoke("DestroyEntity", autodestroy_time);
    }

    #region Unity Callbacks     

    private bool IsProductWithTraffic()
    {
        return _simMode.IsSimulationMode();
    }

    protected virtual void Update()
    {
        if (!_stop)
        {
            // Example: 36 km/h becomes 10 m/s, then is scaled by the subclass factor and by frame
            // time.
            float speed = kmhSpeed / 3.6f;
            speed *= GetCorrectiveSpeedValue();
            this.transform.Translate(Vector3.forward * (Time.deltaTime * speed));
        }
    }

    private IEnumerator UpdateYPosition()
    {
        WaitForSeconds delay = new WaitForSeconds(0.1f);
        float largoCarro = 0.3f;
        float alturaRayo = 5f;
        float distanciaRay = 20f;
        float distanciaIzqDer = 0.7f;
        // Rays only hit the two ground layers, so other objects never count as ground.
        LayerMask mask = 1 << LayerMask.NameToLayer("P_Ground");
        mask |= 1 << LayerMask.NameToLayer("P_GroundTerrain");

        while (enabled)
        {
            RaycastHit hitC;
            // Casts from 5 m above the entity straight down for up to 20 m, so ground as far as 15
            // m below is found.
            Vector3 upRay = transform.position + Vector3.up * alturaRayo;
            Vector3 downRay = Vector3.up * -1f;

            if (Physics.Raycast(upRay, downRay, out hitC, distanciaRay, mask))
            {
                bool puedoOrientar = true;
                RaycastHit hitDE, hitDI;

                // Two more rays 0.7 m ahead and behind measure the height steps around the centre
                // hit.
                if (Physics.Raycast(upRay + transform.forward * distanciaIzqDer, downRay, out hitDI, distanciaRay, mask)
                &&Physics.Raycast(upRay - transform.forward * distanciaIzqDer, downRay, out hitDE, distanciaRay, mask))
                {
                    float desnivelDE =hitDE.point.y - hitC.point.y;
                    float desnivelDI = hitC.point.y - hitDI.point.y;
                    // Aligns if either step is under 0.3 m or both steps share a sign (a steady
                    // slope); e.g. ground at 1, 0.5 and 0 m from back to front aligns, while a 0.5
                    // m ridge between ends at 0 m does not.
                    puedoOrientar = Mathf.Abs(desnivelDE) < largoCarro || Mathf.Abs(desnivelDI) < largoCarro || (desnivelDI * desnivelDE) > 0;
                    
                }
                if (puedoOrientar)
                {
                    if (Vector3.Angle(transform.up, hitC.normal) <= _angleTolerance)
                    {
                        transform.rotation = Quaternion.FromToRotation(transform.up, hitC.normal) * transform.rotation;
                    }
                    else
                    {
                        transform.rotation = Quaternion.FromToRotation(transform.up, Vector3.up) * transform.rotation;
                    }
                    // Lifts the entity 0.02 m above the hit point so it sits on the surface rather
                    // than in it.
                    transform.position = new Vector3(transform.position.x, hitC.point.y + 0.02f, transform.position.z);
                }
            }
            
            yield return delay;
        }
    }

    public void DestroyEntity()
    {
        // Hands the entity back to the pool parent set by Active instead of destroying the object.
        TransformUtils.AddChildAndResetItsLocalPositionAndRotation(entitiesPool.transform, transform);
    }

    protected virtual float GetCorrectiveSpeedValue()
    {
        return 1f;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (!_stop && collision.collider.gameObject.layer ==  LayerMask.NameToLayer("P_UserVehicle") )
        {
            _stop = true;
            // Enabling physics and gravity lets the struck entity fall and react instead of
            // continuing along its path.
            GetComponent<Rigidbody>().isKinematic = false;
            GetComponent<Rigidbody>().useGravity = true;

            StopAnimation();
            StopAllCoroutines();
            if (autoDestroy)
            {

                CancelInvoke("DestroyEntity");
                // Replaces the pending timeout with a 3 second one after the hit.
                Invoke("DestroyEntity", COLLISION_DESTROY_TIME);
                //Entity Auto destroy only if "Destroy" has not been called before
            }
        }
    }

    #endregion

    public void OnDisable()
    {
        _stop = false;
        GetComponent<Rigidbody>().isKinematic = true;
        GetComponent<Rigidbody>().useGravity = false;
        if (_configuration != null)
        {
            // Parks the disabled entity at the configured unused-assets position until it is
            // reused.
            transform.position = _configuration.GetSetting<TellaDor.Services.SceneryService.BasicScenerySetting>().unusedAssetsPosition;
        }
        CancelInvoke("DestroyEntity");
        StopAllCoroutines();
    }

    public void OnDestroy()
    {
        StopAllCoroutines();
    }
}
