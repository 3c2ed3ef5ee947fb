/*
 * Part of a class that knocks a cone over when the user vehicle drives into it and resets the cone
 * each time a vehicle spawn completes. At rest the cone is kinematic with trigger colliders, so
 * solid colliders on the P_UserVehicle layer fire OnTriggerEnter. On a hit the cone ignores
 * collisions with that vehicle and its trailers, turns dynamic and solid, takes on the vehicle's
 * velocity and torque, and plays a sound. The reset restores the start pose and trigger state and
 * re-enables those collisions.
 */
using System.Collections.Generic;
using TellaDor.Services.Audio;
using UnityEngine;
using VehicleDynamics;
using Zenject;

public partial class ConeInteraction : MonoBehaviour
{
    public enum ConeStatus { NORMAL, KNOCKED, OFF }
    /// <summary>
    /// KNOCKED is set on a hit and NORMAL on reset; any value other than NORMAL blocks new hits.
    /// </summary>
    public ConeStatus knockedDown; // Flag que indica si ha sido golpeado por un vehiculo y por tanto no se debe interaccionar con él porque está ya en el suelo
    /// <summary>
    /// Lets other code replace the reset position; the rotation has no setter and keeps the value
    /// taken in Start.
    /// </summary>
    public Vector3 OriginalPosition { set { originalPosition = value; } }
    private Vector3 originalPosition;
    private Quaternion originalRotation;
    private IVehicleService _vehicleService;
    private IVehicle _query;

    private Rigidbody rb;
    private Transform userVehicle;
    private Collider[] colliders;
    /// <summary>
    /// Colliders from the last hit, kept so the reset can turn their ignored pairs back on; null
    /// until the first hit.
    /// </summary>
    private List<Collider> vehicleColliders;
    private RaycastHit hit;
    protected IGlobalAudioService globalAudioService;

    /// <summary>
    /// The reset handler reads rb and colliders, so Start must run before a spawn completes.
    /// </summary>
    [Inject]
    private void ResolveDependencies(IVehicleService vs, IGlobalAudioService _globalAudioService)
    {
        _vehicleService = vs;
        globalAudioService = _globalAudioService;
        _vehicleService.OnCompletedSpawn += OnSpawnCompleted;
    }

    private void OnSpawnCompleted()
    {
        knockedDown = ConeStatus.NORMAL;
        rb.isKinematic = true;
        rb.useGravity = false;
        transform.position = originalPosition;
        transform.rotation = originalRotation;
        DisableColliders();
        
        // Re-enables exactly the pairs that DisableInteractions ignored at the last hit.
        if(ObjectUtil.IsNotNull(vehicleColliders))
        {
            foreach (var c1 in vehicleColliders)
            {
                foreach (var c2 in colliders)
                {
                    Physics.IgnoreCollision(c1, c2, false);
                }
            }
        }
    }

    void Start()
    {
        rb = gameObject.GetComponent<Rigidbody>();
        colliders = GetComponentsInChildren<Collider>();
        originalPosition = transform.position;
        originalRotation = transform.rotation;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Trigger colliders of other objects are skipped, so only solid vehicle colliders knock
        // the cone.
        if (other.isTrigger) return;
        
        if (knockedDown != ConeStatus.NORMAL) return;

        if (LayerMask.LayerToName(other.gameObject.layer) == "P_UserVehicle")
        {
            userVehicle = other.transform;
            
            // Looks for a Rigidbody on the collider's object, then on its children, then on its
            // parents, and returns the first one found.
            Rigidbody vehicleRb = GetVehicleRigidbody(other);
            vehicleColliders = CollectAllColliders(vehicleRb);
            
            // Ignoring the pairs before the colliders turn solid stops the cone from getting a
            // contact response against the vehicle it still overlaps.
            DisableInteractions();
            EnablePhysics();
            KnockDown(vehicleRb);
            PlayCollisionSound();
        }
    }

    private Rigidbody GetVehicleRigidbody(Collider other)
    {
        Rigidbody vehicleRb = null;
        vehicleRb = other.gameObject.GetComponent<Rigidbody>();
        
        if (vehicleRb != null) return vehicleRb;
        
        vehicleRb = other.gameObject.GetComponentInChildren<Rigidbody>();
        if (vehicleRb != null) return vehicleRb;
        
        vehicleRb = other.gameObject.GetComponentInParent<Rigidbody>();
        return vehicleRb;
    }

    private List<Collider> CollectAllColliders(Rigidbody vehicleRb)
    {
        vehicleColliders = new List<Collider>();
        vehicleColliders.AddRange(vehicleRb.gameObject.GetComponentsInChildren<Collider>());
        
        if (_vehicleService.Trailers.Length > 0)
        {
            for (int i = 0; i < _vehicleService.Trailers.Length; i++)
            {
                vehicleColliders.AddRange(_vehicleService.Trailers[i].GetComponentsInVehicle<Collider>());
            }
        }

        return vehicleColliders;
    }

    private void DisableInteractions()
    {
        foreach (var c1 in vehicleColliders)
        {
            foreach (var c2 in colliders)
            {
                Physics.IgnoreCollision(c1, c2, true);
            }
        }
    }

    private void EnablePhysics()
    {
        rb.isKinematic = false;
        rb.useGravity = true;
        EnableColliders();
    }

    private void KnockDown(Rigidbody vehicleRb)
    {
        // Example: a vehicle moving at 10 m/s gives the cone 15 m/s in the same direction. The two
        // torques of 20 then set it tumbling.
        rb.velocity = vehicleRb.velocity * 1.5f;
        rb.AddRelativeTorque(userVehicle.right * 20.0f);
        rb.AddRelativeTorque(userVehicle.forward * 20.0f);
        knockedDown = ConeStatus.KNOCKED;
    }

    private void PlayCollisionSound()
    {
        globalAudioService.PlayEvent(AudioConstants.Event.Collision_Low, _vehicleService.MainVehicle.Model3D);
    }

    /// <summary>
    /// Trigger colliders let the kinematic cone detect the vehicle without blocking it.
    /// </summary>
    private void DisableColliders()
    {
        foreach(Collider c in colliders)
            c.isTrigger = true;
    }

    private void EnableColliders()
    {
        foreach (Collider c in colliders) c.isTrigger = false;
    }
}
