/*
 * Shares a police light bar's blinking state and side. Once the handler reports ready, the sender
 * fills a SyncSiren with the vehicle's network id and the light flags and sends it by Command. The
 * server relays it, and each other client first attaches this object under the vehicle and
 * positions it, then turns the lights off or sets the side.
 */
using TellaDor.Vehicles;
using UnityEngine;
using UnityEngine.Networking;

public class PoliceSirenSync : NetAuthorityBehaviour 
{
    public PoliceLightHandler descriptor;

    SyncSiren _siren;
    bool parentSetted;

    protected override void NetStart()
    {
        _siren = new SyncSiren ();
        descriptor.Init ();
    }

    protected override void NetUpdate()
    {
        if (!descriptor.IsReady)
            return;

        FindNetID ();
        _siren.lightOn = descriptor._blinking;
        _siren.side = descriptor.leftLightOn;
        CmdSendLights (_siren);  
    }

    [Command(channel = 2)]
    void CmdSendLights(SyncSiren status)
    {
        RpcReceiveLights (status);
    }

    [ClientRpc(channel = 2)]
    void RpcReceiveLights(SyncSiren status)
    {
        if(hasAuthority)
            return;
        
        SetLights (status);
    }

    void FindNetID()
    {
        // The id is looked up once, from the nearest VehicleMeshDescriptor above the handler; an
        // empty id means it is not set yet.
        if(ObjectUtil.IsNull(_siren.instanceId) || _siren.instanceId.IsEmpty())
            _siren.instanceId = descriptor.transform.GetComponentInParent<VehicleMeshDescriptor>().GetComponent<NetworkIdentity>().netId;
    }

    void SetLights(SyncSiren status)
    {
        // Reparenting happens only on the first message; later messages only switch the lights.
        if (!parentSetted) {
            var parent = ClientScene.FindLocalObject (status.instanceId);
            transform.parent = parent.transform;
            PositionHandlebarLights (parent);
            parentSetted = true;
        }

        if (!status.lightOn) {
            descriptor.TurnOff ();
        } else {
            descriptor.SetLights (status.side);
        }
    }

    void PositionHandlebarLights(GameObject vehicle)
    {
        // The two GetComponent calls are passed as method groups rather than results, so the
        // helper decides when to resolve them.
        VehicleLightsUtils.PositionHandlebarLights (vehicle.GetComponent<HandlebarDescriptor>, descriptor.GetComponent<HandlebarElementsDescriptor>);
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull (GetComponent<PoliceLightHandler> ());
    }

    protected override void AddBehaviourToGameObject()
    {
        // With the NetworkTransform removed, receivers place this object only by parenting it
        // under the vehicle in SetLights.
        NetworkTransform t = GetComponent<NetworkTransform>();

        if (ObjectUtil.IsNotNull (t))
            DestroyImmediate (t, true);

        descriptor = GetComponent<PoliceLightHandler> ();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 10;
    }

    struct SyncSiren
    {
        public NetworkInstanceId instanceId;
        public bool lightOn;
        public bool side;
    }
    public override void OnNetworkDestroy()
    {
    }
}
