using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics;
using Zenject;

/// <summary>
/// Keeps a snow cleaner of the snowplow attached to its blade on every peer: the authority sends the net id of its
/// vehicle model and the blade it hangs from (the index of the blade's snowplow objects in the SnowPlowDescriptor),
/// the others parent the cleaner to the bones of that blade in their copy of the vehicle.
/// </summary>
public class AttachToSnowPlowVehicleSync : NetAuthorityBehaviour
{
    /// <summary>
    /// Holds the user vehicle whose blades the cleaner is looked up on.
    /// </summary>
    [Inject] IVehicleService vehicleService;

    /// <summary>
    /// These ids are assigned and registered in the static constructor, before any message is sent
    /// or received.
    /// </summary>
    private static int kCmdCmdSendParent;
    private static int kRpcRpcReceiveParent;

    /// <summary>
    /// These hold the last parent applied on this peer; -1 means no blade has been applied yet.
    /// </summary>
    private NetworkInstanceId lastId = NetworkInstanceId.Invalid;
    private int lastBlade = -1;

    protected override void NetUpdate()
    {
        if (ObjectUtil.IsNull(vehicleService.MainVehicle) || vehicleService.MainVehicle.IsReady == false)
            return;

        SnowPlowDescriptor descriptor = vehicleService.MainVehicle.GetComponentInVehicle<SnowPlowDescriptor>();
        if (ObjectUtil.IsNull(descriptor))
            return;

        // The blade is the index of the snowplow object whose bones are this object's current
        // parent; if it has no such parent, nothing is sent.
        int blade = descriptor.snowPlowObjects.FindIndex(snowPlowObject => snowPlowObject._bones == transform.parent);
        if (blade < 0)
            return;

        // This is sent on every net update, including when nothing changed; receivers drop
        // repeats.
        CallCmdSendParent(vehicleService.MainVehicle.Model3D.GetComponent<NetworkIdentity>().netId, blade);
    }

    [Command(channel = 5)]
    private void CmdSendParent(NetworkInstanceId id, int blade)
    {
        // The server relays the parent to every client.
        CallRpcReceiveParent(id, blade);
    }

    [ClientRpc(channel = 5)]
    private void RpcReceiveParent(NetworkInstanceId id, int blade)
    {
        // The authority is already parented, and a repeat of the last applied pair is ignored.
        if (hasAuthority || (id == lastId && blade == lastBlade))
            return;

        GameObject vehicleGraphic = ClientScene.FindLocalObject(id);
        // The vehicle copy may not exist here yet; lastId stays unchanged, so a later message
        // retries.
        if (ObjectUtil.IsNull(vehicleGraphic))
            return;

        SnowPlowDescriptor descriptor = vehicleGraphic.GetComponentInChildren<SnowPlowDescriptor>();
        // The blade index comes from the network, so it is checked against this copy's blades.
        if (ObjectUtil.IsNull(descriptor) || blade >= descriptor.snowPlowObjects.Count)
            return;

        // The pair is recorded only after a successful lookup.
        lastId = id;
        lastBlade = blade;
        TransformUtils.AddChildAndResetItsLocalPositionAndRotation(descriptor.snowPlowObjects[blade]._bones, transform);
    }

    protected override bool ShouldAddBehaviour()
    {
        return true;
    }

    protected override void AddBehaviourToGameObject()
    {
        NetworkTransform networkTransform = GetComponent<NetworkTransform>();
        if (ObjectUtil.IsNotNull(networkTransform))
        {
            // Passing true lets the removal also run on a prefab asset.
            DestroyImmediate(networkTransform, true);
        }
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }

    #region Powered by UNET weaver

    protected static void InvokeCmdCmdSendParent(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSendParent called on client.");
            return;
        }

        ((AttachToSnowPlowVehicleSync) obj).CmdSendParent(reader.ReadNetworkId(), (int) reader.ReadPackedUInt32());
    }

    public void CallCmdSendParent(NetworkInstanceId id, int blade)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdSendParent called on server.");
            return;
        }

        // On a host, the command runs in place rather than being sent.
        if (isServer)
        {
            CmdSendParent(id, blade);
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short) 0);
        // The header is a short 0, then message type 5 (MsgType.Command), then the command's id.
        writer.Write((short) 5);
        writer.WritePackedUInt32((uint) kCmdCmdSendParent);
        // Carries this object's net id, so the server can find the behaviour to invoke.
        writer.Write(GetComponent<NetworkIdentity>().netId);
        writer.Write(id);
        // Blade is never negative here, because NetUpdate returns before sending when no blade is
        // found.
        writer.WritePackedUInt32((uint) blade);
        SendCommandInternal(writer, 5, "CmdSendParent");
    }

    protected static void InvokeRpcRpcReceiveParent(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcReceiveParent called on server.");
            return;
        }

        ((AttachToSnowPlowVehicleSync) obj).RpcReceiveParent(reader.ReadNetworkId(), (int) reader.ReadPackedUInt32());
    }

    public void CallRpcReceiveParent(NetworkInstanceId id, int blade)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcReceiveParent called on client.");
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short) 0);
        // Message type 2 is MsgType.Rpc; the payload follows the same order as the command's.
        writer.Write((short) 2);
        writer.WritePackedUInt32((uint) kRpcRpcReceiveParent);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        writer.Write(id);
        writer.WritePackedUInt32((uint) blade);
        SendRPCInternal(writer, 5, "RpcReceiveParent");
    }

    static AttachToSnowPlowVehicleSync()
    {
        kCmdCmdSendParent = 1264394385;
        RegisterCommandDelegate(typeof(AttachToSnowPlowVehicleSync), kCmdCmdSendParent, InvokeCmdCmdSendParent);
        kRpcRpcReceiveParent = -1870215741;
        RegisterRpcDelegate(typeof(AttachToSnowPlowVehicleSync), kRpcRpcReceiveParent, InvokeRpcRpcReceiveParent);
        NetworkCRC.RegisterBehaviour("AttachToSnowPlowVehicleSync", 0);
    }

    #endregion
}
