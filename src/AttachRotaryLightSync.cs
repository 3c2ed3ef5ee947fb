/*
 * Keeps rotating beacon lights attached to the current main vehicle across the network. On the
 * owning side NetUpdate waits until the main vehicle is ready, caches that vehicle's netId once,
 * and sends it by command on every update; the server relays it by RPC to all clients. Clients
 * without authority look the id up in their local scene and reparent each rotating light into the
 * matching container on that vehicle. The lastId field serves both roles: it is the sender's
 * cached id, or on receivers the last id that was applied.
 */
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics;
using VehicleDynamics.DriveTrain;
using Zenject;

public class AttachRotaryLightSync : NetAuthorityBehaviour
{
    VehicleLightsDescriptor _lightsDescriptor;

    private static int kCmdCmdSendParent;
    private static int kRpcRpcReceiveParent;

    protected override bool ShouldAddBehaviour()
    {
        VehicleLightsDescriptor lightsDescriptor = GetComponent<VehicleLightsDescriptor>();
        return ObjectUtil.IsNotNull(lightsDescriptor) &&
               lightsDescriptor.RotatingLights.Length > 0;
    }

    protected override void AddBehaviourToGameObject()
    {
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }

    protected override void NetStart()
    {
        base.NetStart();
        _lightsDescriptor = GetComponent<VehicleLightsDescriptor>();
    }

    [Inject] IVehicleService vehicleService;

    private NetworkInstanceId lastId = NetworkInstanceId.Invalid;

    protected override void NetUpdate()
    {
        if (ObjectUtil.IsNull(vehicleService.MainVehicle) || vehicleService.MainVehicle.IsReady == false)
            return;
        // The id is read only while lastId is still Invalid, so after the first ready frame the
        // same cached id is resent on every update, even if the main vehicle changes.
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
        // The authoritative sender receives the RPC too; it returns here, so its own lastId and
        // lights are left alone.
        if (hasAuthority)
            return;
        SetParentship(id);
    }

    private void SetParentship(NetworkInstanceId id)
    {
        // Repeated ids arrive on every update and are ignored, so the lights are reparented only
        // when the id changes.
        if (id == lastId)
            return;
        if (id == NetworkInstanceId.Invalid)
        {
            lastId = id;
            transform.parent = null;
            return;
        }

        // If the object is not spawned locally yet, lastId stays unchanged, so a later message
        // with the same id retries the lookup.
        GameObject obtainedNetObject = ClientScene.FindLocalObject(id);
        if (ObjectUtil.IsNull(obtainedNetObject))
            return;
        lastId = id;
        SetParentRotaryLights(obtainedNetObject);
    }

    /// <summary>
    /// Loops over the vehicle's containers and uses the same index into RotatingLights, so the
    /// lights array needs at least as many entries as there are containers. Zero local position and
    /// rotation put each light exactly on its container. Nothing happens if either descriptor is
    /// missing.
    /// </summary>
    private void SetParentRotaryLights(GameObject localSceneObject)
    {
        var selectionRotatingLight = localSceneObject.GetComponent<SelectionRotatingLightContainerDescriptor>();
        if (ObjectUtil.IsNotNull(selectionRotatingLight) && ObjectUtil.IsNotNull(_lightsDescriptor))
        {
            for (int i = 0; i < selectionRotatingLight.selectionRotatingLightContainers.Count; i++)
            {
                _lightsDescriptor.RotatingLights[i].transform.SetParent(selectionRotatingLight
                    .selectionRotatingLightContainers[i]);
                _lightsDescriptor.RotatingLights[i].transform.localPosition = Vector3.zero;
                _lightsDescriptor.RotatingLights[i].transform.localRotation = Quaternion.identity;
            }
        }
    }

    #region Powered by UNET weaver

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

        ((AttachRotaryLightSync) obj).CmdSendParent(reader.ReadNetworkId());
    }

    /// <summary>
    /// On a host (isServer) the command body runs directly; otherwise the message is built from a
    /// header, the registered command key, this object's netId and the argument, and sent on
    /// channel 5 to match the attribute.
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

        ((AttachRotaryLightSync) obj).RpcReceiveParent(reader.ReadNetworkId());
    }

    /// <summary>
    /// Runs only on an active server; writes the RPC key, this object's netId and the id, and sends
    /// them to every client on channel 5.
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
    /// Registers the Invoke methods under the key constants, so incoming command and RPC messages
    /// for this type reach CmdSendParent and RpcReceiveParent.
    /// </summary>
    static AttachRotaryLightSync()
    {
        kCmdCmdSendParent = -135235475;
        RegisterCommandDelegate(typeof(AttachRotaryLightSync), kCmdCmdSendParent, InvokeCmdCmdSendParent);
        kRpcRpcReceiveParent = 1590969692;
        RegisterRpcDelegate(typeof(AttachRotaryLightSync), kRpcRpcReceiveParent, InvokeRpcRpcReceiveParent);
        NetworkCRC.RegisterBehaviour("AttachRotaryLightSync", 0);
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        return base.OnSerialize(writer, forceAll);
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        base.OnDeserialize(reader, initialState);
    }

    #endregion
}
