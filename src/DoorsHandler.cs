/*
 * Drives door animators from the vehicle's door collection. After injection it caches animator
 * parameter hashes and waits for the vehicle to be ready. It then subscribes to spawn start, spawn
 * completion and door toggles. A toggle sets IsOpen on the descriptor with the door's index; in
 * single-animator mode door 0 sets IsOpen and other doors set IsOpenBack, both on the first
 * descriptor. Spawn start sets Reset on every animator, spawn completion closes any open door, and
 * OnDestroy unsubscribes.
 */
using TellaDor.Services.Audio;
using System;
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;
using Zenject;

public class DoorsHandler : BaseVehicleDescriptor
{
    private IDoorCollection doors;

    private int isOpenHash;
    private int isOpenFrontHash;
    private int resetHash;
    /// <summary>
    /// When true, every door drives the first descriptor's animator.
    /// </summary>
    [SerializeField]
    private bool singleAnimator;

    private IVehicleService _vehicleService;

    public List<DoorDescriptor> doorsDescritors;

    [Inject]
    private void Init(IVehicleService vehicleService)
    {
        isOpenHash = Animator.StringToHash("IsOpen");
        // The field named for the front holds the IsOpenBack hash, which single-animator mode uses
        // for doors other than door 0.
        isOpenFrontHash = Animator.StringToHash("IsOpenBack");
        resetHash = Animator.StringToHash("Reset");
        _vehicleService = vehicleService;
        _vehicleService.SubscribeVehicleReady(OnVehicleReady);
    }

    void OnVehicleReady()
    {
        Vehicle v = GetComponentInParent<Vehicle>();
        // Without a parent Vehicle the handler disables itself and doors stays null, so OnDestroy
        // skips unsubscribing.
        if (ObjectUtil.IsNull(v))
        {
            enabled = false;
            return;
        }

        _vehicleService.OnCompletedSpawn += OnCompletedVehicleSpawned;
        _vehicleService.OnStartSpawn += GoToIdleAnimation;
        doors = v.GetInteriorComponent<IDoorCollection>();
        doors.OnDoorToggled += OnToggled;
    }

    void OnToggled(int index, Door door)
    {
 
        // This check also runs in single-animator mode, so a door index needs a list entry even
        // though only entry 0 is used. Example: two descriptors and index 2 change nothing.
        if(index >= doorsDescritors.Count)
        {
            return;
        }

        if(singleAnimator)
        {
            if (index == 0)
            {
                doorsDescritors[0].SetParam(isOpenHash, door.IsOpen);
                return;
            }
            doorsDescritors[0].SetParam(isOpenFrontHash, door.IsOpen);
            return;
        }
        
        doorsDescritors[index].SetParam(isOpenHash, door.IsOpen);
    }

    void OnDestroy()
    {
        // doors is set in OnVehicleReady after both spawn subscriptions, so a non-null value means
        // all three handlers were added.
        if (doors != null)
        {
            doors.OnDoorToggled -= OnToggled;
            _vehicleService.OnCompletedSpawn -= OnCompletedVehicleSpawned;
            _vehicleService.OnStartSpawn -= GoToIdleAnimation;
        }
    }

    public override bool ValidateDescriptor()
    {
        // An empty or null list fails with a message but no title header, and skips the base
        // check.
        if(doorsDescritors == null || doorsDescritors.Count == 0)
        {
            ValidateMsg = "Doors Descriptor empty or null";
            return false;
        }

        return base.ValidateDescriptor();
    }
    
    private void OnCompletedVehicleSpawned()
    {
        if(ObjectUtil.IsNull(doors))
            return;
        
        if (doors.IsMainDoorOpen() || doors.IsSecondaryDoorsOpen())
            doors.CloseAll();
    }

    private void GoToIdleAnimation()
    {
        for (int i = 0; i < doorsDescritors.Count; i++)
        {
            doorsDescritors[i].SetParam(resetHash, true);
        }
    }


    [Serializable]
    public class DoorDescriptor
    {
        public Animator animator;

        public void SetParam(int hash, bool isActive)
        {
            animator.SetBool(hash, isActive);
        }
    }
}
