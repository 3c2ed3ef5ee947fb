/*
 * Attaches a chains accessory to the current main vehicle and keeps that attachment in step across
 * the network. The owning side repeatedly sends the main vehicle's netId by command, the server
 * relays it by RPC, and non-authoritative clients resolve the id locally and rebuild the
 * hierarchy. Rebuilding pairs the chain visuals with the wheels of the first two axles, the splash
 * collider with the vehicle's parent, and places this object under the vehicle at zero local pose.
 * Setup removes any NetworkTransform and stores the Chains component in the serialized field that
 * SetParent reads.
 */
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics;
using Zenject;
using VehicleDynamics.ComponentBasedModel;

public class AttachToPickupVehicleSync : NetAuthorityBehaviour
{
    [Inject] IVehicleService vehicleService;
    [SerializeField] private Chains chainsDescriptor;

    private static int kCmdCmdSendParent;
    private static int kRpcRpcReceiveParent;

    protected override void NetStart()
    {
        base.NetStart();
    }


    private NetworkInstanceId lastId = NetworkInstanceId.Invalid;

    protected override void NetUpdate()
    {
        if (ObjectUtil.IsNull(vehicleService.MainVehicle) || vehicleService.MainVehicle.IsReady == false)
            return;
        // Only the first ready frame fills lastId; every later update resends that cached id.
        if (lastId == NetworkInstanceId.Invalid)
        {
            lastId = vehicleService.MainVehicle.Model3D.GetComponent<NetworkIdentity>().netId;
        }

        CallCmdSendParent(lastId);
    }

    [Command(channel = 5)]
    private void CmdSendParent(NetworkInstanceId id)
    {
        CallRpcReceiveParent(id);
    }

    [ClientRpc(channel = 5)]
    private void RpcReceiveParent(NetworkInstanceId id)
    {
        // The sender also gets the RPC and skips it, so only other clients rebuild the hierarchy.
        if (hasAuthority)
            return;
        SetParentship(id);
    }

    private void SetParentship(NetworkInstanceId id)
    {
        // An id equal to the last one applied is ignored, so the per-update stream reparents only
        // when the id changes; Invalid detaches this object to the scene root.
        if (id == lastId)
            return;
        if (id == NetworkInstanceId.Invalid)
        {
            lastId = id;
            transform.parent = null;
            return;
        }

        GameObject obtainedNetObject = ClientScene.FindLocalObject(id);
        // An id that is not yet spawned here leaves lastId unchanged, so the next message retries
        // the lookup.
        if (obtainedNetObject == null)
            return;
        lastId = id;
        SetParent(obtainedNetObject);
    }

    /// <summary>
    /// Indexes axles 0 and 1 and visual entries 0 and 1, so the vehicle needs at least two axles
    /// and Chains at least two left and two right visuals. The splash collider is paired with the
    /// received object's parent, so that object must have one. This object is then placed under the
    /// vehicle by hand, with zero local position and rotation.
    /// </summary>
    private void SetParent(GameObject localSceneObject)
    {
        var wheelDescriptor = localSceneObject.GetComponent<WheelsDescriptor>();


        TransformUtils.AddChildAndResetItsLocalPositionAndRotation(wheelDescriptor.axles[0].leftWheel.wheel,
            chainsDescriptor.GetVisualLeft[0].transform);
        TransformUtils.AddChildAndResetItsLocalPositionAndRotation(wheelDescriptor.axles[0].rightWheel.wheel,
            chainsDescriptor.GetVisualRight[0].transform);
        TransformUtils.AddChildAndResetItsLocalPositionAndRotation(wheelDescriptor.axles[1].leftWheel.wheel,
            chainsDescriptor.GetVisualLeft[1].transform);
        TransformUtils.AddChildAndResetItsLocalPositionAndRotation(wheelDescriptor.axles[1].rightWheel.wheel,
            chainsDescriptor.GetVisualRight[1].transform);

        TransformUtils.AddChildAndResetItsLocalPositionAndRotation(localSceneObject.transform.parent,
            chainsDescriptor.GetSplashCollider.transform);
        Transform ownTransform = transform;
        ownTransform.parent = localSceneObject.transform;
        ownTransform.localPosition = Vector3.zero;
        ownTransform.localRotation = Quaternion.identity;
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<Chains>());
    }

    protected override void AddBehaviourToGameObject()
    {
        // Any NetworkTransform is removed at setup, and the Chains component is stored in the
        // serialized chainsDescriptor field that SetParent reads at runtime.
        NetworkTransform networkTransform = GetComponent<NetworkTransform>();
        if (ObjectUtil.IsNotNull(networkTransform))
        {
            DestroyImmediate(networkTransform, true);
        }

        chainsDescriptor = GetComponent<Chains>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }

    private void UNetVersion()
    {
    }

    protected static void InvokeCmdCmdSendParent(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSendParent called on client.");
            return;
        }

        ((AttachToPickupVehicleSync) obj).CmdSendParent(reader.ReadNetworkId());
    }

    /// <summary>
    /// A host runs the command body directly; a pure client serializes a header, the command key,
    /// its own netId and the argument, and sends them on channel 5.
    /// </summary>
    public void CallCmdSendParent(NetworkInstanceId id)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdSendParent called on server.");
            return;
        }

        if (isServer)
        {
            CmdSendParent(id);
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short) 0);
        writer.Write((short) 5);
        writer.WritePackedUInt32((uint) kCmdCmdSendParent);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        writer.Write(id);
        SendCommandInternal(writer, 5, "CmdSendParent");
    }

    protected static void InvokeRpcRpcReceiveParent(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcReceiveParent called on server.");
            return;
        }

        ((AttachToPickupVehicleSync) obj).RpcReceiveParent(reader.ReadNetworkId());
    }

    /// <summary>
    /// Runs only on a server; serializes the RPC key, this object's netId and the id for all
    /// clients on channel 5.
    /// </summary>
    public void CallRpcReceiveParent(NetworkInstanceId id)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcReceiveParent called on client.");
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short) 0);
        writer.Write((short) 2);
        writer.WritePackedUInt32((uint) kRpcRpcReceiveParent);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        writer.Write(id);
        SendRPCInternal(writer, 5, "RpcReceiveParent");
    }

    /// <summary>
    /// Maps the key constants to the Invoke methods, so network messages for this type dispatch to
    /// CmdSendParent and RpcReceiveParent.
    /// </summary>
    static AttachToPickupVehicleSync()
    {
        kCmdCmdSendParent = -1243759907;
        RegisterCommandDelegate(typeof(AttachToPickupVehicleSync), kCmdCmdSendParent, InvokeCmdCmdSendParent);
        kRpcRpcReceiveParent = 1543154924;
        RegisterRpcDelegate(typeof(AttachToPickupVehicleSync), kRpcRpcReceiveParent, InvokeRpcRpcReceiveParent);
        NetworkCRC.RegisterBehaviour("AttachToPickupVehicleSync", 0);
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        return base.OnSerialize(writer, forceAll);
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        base.OnDeserialize(reader, initialState);
    }
}
