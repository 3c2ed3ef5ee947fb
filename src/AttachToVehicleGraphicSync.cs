using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics;
using Zenject;

/// <summary>
/// Keeps an object that rides on the user vehicle attached to the vehicle's graphic model on every peer: the authority
/// sends the net id of its vehicle model, the others parent the object to their copy of it.
/// </summary>
public class AttachToVehicleGraphicSync : NetAuthorityBehaviour
{
    [Inject] IVehicleService vehicleService;

    private NetworkInstanceId lastId = NetworkInstanceId.Invalid;

    protected override void NetUpdate()
    {
        if (ObjectUtil.IsNull(vehicleService.MainVehicle) || vehicleService.MainVehicle.IsReady == false)
            return;

        // The vehicle's id is read once, the first time the vehicle is ready, and then resent on
        // every update.
        if (lastId == NetworkInstanceId.Invalid)
        {
            lastId = vehicleService.MainVehicle.Model3D.GetComponent<NetworkIdentity>().netId;
        }

        CmdSendParent(lastId);
    }

    [Command(channel = 5)]
    private void CmdSendParent(NetworkInstanceId id)
    {
        RpcReceiveParent(id);
    }

    [ClientRpc(channel = 5)]
    private void RpcReceiveParent(NetworkInstanceId id)
    {
        if (hasAuthority || id == lastId)
            return;

        // An invalid id detaches the object from any parent.
        if (id == NetworkInstanceId.Invalid)
        {
            lastId = id;
            transform.parent = null;
            return;
        }

        GameObject vehicleGraphic = ClientScene.FindLocalObject(id);
        // If the vehicle copy isn't found yet, lastId stays unchanged, so the next message
        // retries.
        if (ObjectUtil.IsNull(vehicleGraphic))
            return;

        lastId = id;

        Transform ownTransform = transform;
        ownTransform.parent = vehicleGraphic.transform;
        // The object snaps to the origin of the vehicle model.
        ownTransform.localPosition = Vector3.zero;
        ownTransform.localRotation = Quaternion.identity;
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
            DestroyImmediate(networkTransform, true);
        }
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }
}
