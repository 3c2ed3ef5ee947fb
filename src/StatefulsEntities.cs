/*
 * Records where scene objects start and puts them back there on demand. StatefulGODescriptor
 * snapshots its own pose in Awake; it also records either its own Rigidbody or, when it has none,
 * the local pose, body and fixed joint of each direct child. Respawn writes that snapshot back and
 * zeroes velocities. StatefulGOsService gathers every active descriptor when InitializeInScene
 * runs. After dependency injection and the vehicle-ready notification it subscribes to the vehicle
 * service's OnStartSpawn, so each spawn respawns all gathered objects. OnExerciseEndInScene
 * removes that subscription, and FinalizeInScene drops the list.
 */
using System.Collections.Generic;
using TellaDor;
using TellaDor.Services;
using UnityEngine;
using Zenject;

public partial class StatefulGODescriptor: MonoBehaviour
{
    /// <summary>
    /// The initial state of the object, or of one of its children: its pose, its rigidbody and its fixed joint.
    /// </summary>
    public class GOState
    {
        public Rigidbody ownRigidbody;
        public bool composedGO;
        public Vector3 position;
        public Quaternion rotarion;
        public bool hasJoint;
        public Rigidbody connectedBody;
        public float breakforce;
    }

    /// <summary>
    /// World pose captured in Awake; Respawn writes it back first in both of its branches.
    /// </summary>
    private Vector3 m_initialPosition;
    private Quaternion m_initialRotation;

    /// <summary>
    /// Holds a single entry when this object has its own Rigidbody, otherwise one entry per direct
    /// child, indexed in child order as it was in Awake.
    /// </summary>
    StatefulGODescriptor.GOState[] goStates;
    
    void Awake()
    {
        m_initialPosition = transform.position;
        m_initialRotation = transform.rotation;
        Rigidbody mRigidbody = GetComponent<Rigidbody>();
        
        // Only a Rigidbody on this object decides the layout; when it is absent, any Rigidbodies
        // on the children are tracked instead.
        if (mRigidbody != null)
        {
            goStates = new StatefulGODescriptor.GOState[1];
            StatefulGODescriptor.GOState state = new StatefulGODescriptor.GOState();
            state.ownRigidbody = mRigidbody;            
            state.composedGO = false;
            // In this branch the stored pose is in world space and equals m_initialPosition and
            // m_initialRotation; the child branch stores local poses instead.
            state.position = m_initialPosition;
            state.rotarion = m_initialRotation;
            goStates[0] = state;
        }
        else
        {
            // Only direct children are recorded, and grandchildren are not tracked. A child
            // without a Rigidbody still gets an entry, with ownRigidbody left null.
            goStates = new StatefulGODescriptor.GOState[transform.childCount];
            for(int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                StatefulGODescriptor.GOState childState = new StatefulGODescriptor.GOState();
                childState.ownRigidbody = child.GetComponent<Rigidbody>();
                childState.position = child.localPosition;
                childState.rotarion = child.localRotation;
                // Of the joint, only its connected body and break force are kept; a child without
                // a FixedJoint keeps hasJoint false, so Respawn leaves its joints alone.
                FixedJoint joint = child.GetComponent<FixedJoint>();
                if (joint != null)
                {
                    childState.hasJoint = true;
                    childState.connectedBody = joint.connectedBody;
                    childState.breakforce = joint.breakForce;
                }
                goStates[i] = childState;
            }
        }

    }

    void OnDestroy()
    { 
        goStates = null;
    }

    /// <summary>
    /// Requires Awake to have run; in the child branch, the children must still match in count and
    /// order what Awake saw, because goStates is read by the same index.
    /// </summary>
    public void Respawn()
    {
        transform.position = m_initialPosition;
        transform.rotation = m_initialRotation;
        Rigidbody mRigidbody = GetComponent<Rigidbody>();
        
        if (mRigidbody != null)
        {
            // The object stays inactive and kinematic while its pose and velocity are reset, and
            // is made dynamic and then active again only afterwards, in that order.
            gameObject.SetActive(false);
            mRigidbody.isKinematic = true;
                        
            // This entry holds the same world pose as the initial fields, so these two assignments
            // repeat the ones at the top of the method.
            StatefulGODescriptor.GOState state = goStates[0];
            
            transform.position = state.position;
            transform.rotation= state.rotarion;
            
            mRigidbody.velocity = Vector3.zero;
            mRigidbody.Sleep();
            mRigidbody.isKinematic = false;
            gameObject.SetActive(true);
        }
        else
        {
            for(int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                StatefulGODescriptor.GOState state = goStates[i];
                // Each child goes through the same sequence as the single-body case: deactivate,
                // make kinematic, restore the pose, then wake it again.
                child.gameObject.SetActive(false);
                
                // careful: does not restore the parent which this transform had in the beginning
                Rigidbody childBody = child.GetComponent<Rigidbody>();
                if (childBody != null) childBody.isKinematic = true;
                
                child.localPosition = state.position;
                child.localRotation = state.rotarion;
                              
                // Unity destroys a FixedJoint when its break force is exceeded, so a missing joint
                // is added back and given the recorded body and break force.
                if (state.hasJoint)
                {   
                    FixedJoint childJoint = child.gameObject.GetComponent<FixedJoint>();
                    if (childJoint == null)
                    { 
                        childJoint = child.gameObject.AddComponent<FixedJoint>();
                    }
                    childJoint.connectedBody = state.connectedBody;
                    childJoint.breakForce = state.breakforce;
                }
                
                if (childBody != null)
                {
                    childBody.velocity = Vector3.zero;
                    childBody.Sleep();
                    childBody.isKinematic = false;
                }
    
                child.gameObject.SetActive(true);
            }
        }
        
       
    }
}

/// <summary>
/// Triggers Respawn on every StatefulGODescriptor found in the scene each time the vehicle service
/// raises OnStartSpawn.
/// </summary>
public class StatefulGOsService : IStatefulGOsService
{
    private VehicleDynamics.IVehicleService _vehicleService;
    private List<StatefulGODescriptor> _stateFullGOs;
    public string ServiceName { get; private set; }
    public bool IsServiceReady { get; private set; }

    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;
    
    /// <summary>
    /// Zenject calls this method after construction to inject the vehicle service; the OnStartSpawn
    /// subscription is deferred until that service reports it is ready.
    /// </summary>
    [Inject]
    void ResolveDependencies(VehicleDynamics.IVehicleService vehicleService)
    {
        _vehicleService = vehicleService;
        _vehicleService.SubscribeVehicleReady(OnVehicleReady);
    }
    private void OnVehicleReady()
    {
        _vehicleService.OnStartSpawn += HandleOnStartSpawn;
    }

    /// <summary>
    /// The list is null before InitializeInScene and after FinalizeInScene, so a spawn at those
    /// times restores nothing.
    /// </summary>
    private void HandleOnStartSpawn()
    {
        if(_stateFullGOs==null)return;
        foreach (StatefulGODescriptor go in _stateFullGOs)
        {
            go.Respawn();
        }
    }

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        // The list is a snapshot of the descriptors active at this moment; ones created or
        // activated later are never respawned.
        StatefulGODescriptor[] stateFullGOs = GameObject.FindObjectsOfType<StatefulGODescriptor>();
        _stateFullGOs = new List<StatefulGODescriptor>(stateFullGOs.Length);
        for (int i = 0; i < stateFullGOs.Length; i++)
        {
            _stateFullGOs.Add(stateFullGOs[i]);
        }
        // The ready flag is set before the event fires, so handlers that check IsServiceReady
        // already see true.
        IsServiceReady = true;
        if (OnServiceReady != null) OnServiceReady(this);
    }
    
    /// <summary>
    /// The OnStartSpawn handler stays subscribed after this runs, but with the list null it returns
    /// without doing anything.
    /// </summary>
    public void FinalizeInScene()
    {
        if (_stateFullGOs != null)
        {
            _stateFullGOs.Clear();
        }

        _stateFullGOs = null;
    }

    /// <summary>
    /// Removing a handler that was never added is harmless in C#, so this works even if the vehicle
    /// never became ready.
    /// </summary>
    public void OnExerciseEndInScene()
    {
        if(_vehicleService!=null)
        {
            _vehicleService.OnStartSpawn -= HandleOnStartSpawn;
        }
    }
}
