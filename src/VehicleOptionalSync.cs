/*
 * Mirrors the active state of optional vehicle objects across the network. On each update, the
 * authority flattens activeInHierarchy for every object in each descriptor's list, in list order,
 * into a bool array. It sends that array through a command that the server relays to all clients.
 * Non-authority clients walk the same lists in the same order and call SetActive with each entry,
 * so both sides need matching descriptors and object counts for the indices to line up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Script that deals with sincronisy the elements that are hidden b default in a vehicle.
/// </summary>
public class VehicleOptionalSync : NetAuthorityBehaviour
{
    [System.Serializable]
    public struct OptionalSync
    {
        [SerializeField]
        public OptionalGameObjectsDescriptor descriptor;

        public OptionalSync(OptionalGameObjectsDescriptor descriptor)
        {
            this.descriptor = descriptor;
        }
    }

    public List<OptionalSync> descriptorsToSync = new List<OptionalSync>();

    /// <summary>
    /// Holds one slot per optional object across all descriptors; it is null until NetStart, which
    /// is why NetUpdate checks it first.
    /// </summary>
    private List<bool> currentStatus;

    protected override void NetStart()
    {
        currentStatus = new List<bool>();
        foreach (var item in descriptorsToSync)
        {
            for (int i = 0; i < item.descriptor.optionalGameObjects.Count; i++)
            {
                currentStatus.Add(false);
            }
        }
    }

    protected override void NetUpdate()
    {
        if (ObjectUtil.IsNull(currentStatus))
        {
            return;
        }

        int j = 0;
        foreach (var item in descriptorsToSync)
        {

            foreach (var it in item.descriptor.optionalGameObjects)
            {
                // The index keeps running across descriptors: lists of 2 and 3 objects fill slots
                // 0–1 and then 2–4.
                currentStatus[j++] = it.activeInHierarchy;
            }
        }

        // The array is sent on every update, not only when an object changes.
        CallCommand(nameof(CmdBroadcastStatus), currentStatus.ToArray());
    }

    [Command(channel = 2)]
    void CmdBroadcastStatus(bool[] status)
    {
        CallRpc(nameof(RpcSetStatus), status);
    }

    [ClientRpc(channel = 2)]
    void RpcSetStatus(bool[] status)
    {
        // The authority ignores its own echoed state.
        if (hasAuthority)
        {
            return;
        }

        int j = 0;

        foreach (var item in descriptorsToSync)
        {

            foreach (var it in item.descriptor.optionalGameObjects)
            {
                // The received value is the hierarchy state on the sender, but here it is applied
                // as the object's own active flag.
                it.SetActive(status[j++]);
            }
        }
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<OptionalGameObjectsDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {    
        // Adds one sync entry for each OptionalGameObjectsDescriptor on this object.
        var optionalDescriptors = GetComponents<OptionalGameObjectsDescriptor>();
        foreach (var item in optionalDescriptors)
        {
            descriptorsToSync.Add(new OptionalSync(item));
        }
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }
}
