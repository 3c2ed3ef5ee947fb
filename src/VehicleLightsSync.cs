/*
 * Mirrors a vehicle's light states across the network. On the authority side, each network update
 * reads the on/off status of each light from the injected controller, and the blinker flags from
 * the vehicle mesh's property block. It packs them into a SyncLights struct and sends it through a
 * command, which the server relays to every client through an RPC. On the first message, a
 * non-authority client attaches this object to the vehicle named by the sent instance id. On every
 * message it enables or disables the Light components and writes 1 or 0 into the matching shader
 * property of the vehicle mesh. Changes to front fog, full-beam and dipped lights also raise
 * events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

/// <summary>
/// Class that controls the lights animations in the vehicle. This class is in charge of
/// receiving the events of the light controller (the class that decides when to turn on, off
/// or make to ligth blinking). In addition to applying the enabling of the real light,
/// it modifies the material associated with that light, indicating that the light should be
/// shown or hidden.
/// </summary>
public class VehicleLightsSync : NetAuthorityBehaviour
{
    /// <summary>
    /// Stays true until the first RPC arrives on a non-authority client, so the one-time parenting
    /// and culling-mask setup runs once, before any status is applied.
    /// </summary>
    private bool _firstTime = true;

    public VehicleLightsDescriptor descriptor;

    /// <summary>
    /// Snapshot reused on every authority update and created in NetStart; its instanceId is kept
    /// once it has been resolved.
    /// </summary>
    private SyncLights lightsStatus;

    /// <summary>
    /// Shared block used both to read the blinker values and to write light properties;
    /// OnNetworkDestroy sets it to null, after which ApplyLight only toggles Light components.
    /// </summary>
    private MaterialPropertyBlock _block;
    private SkinnedMeshRenderer _meshRenderer;
    /// <summary>
    /// Last reported state of the lights that raise events; because every entry starts false, a
    /// light first received as on fires its event once (FrontFogLights true gives an event carrying
    /// true).
    /// </summary>
    private Dictionary<DataBusKey, bool> _lightsEnabled = new Dictionary<DataBusKey, bool> {
        { DataBusKey.BeamLights, false },
        { DataBusKey.FullBeamLights, false },
        { DataBusKey.FrontFogLights, false },
        { DataBusKey.FrontWorkLights, false },
        { DataBusKey.BackWorkLights, false }
    };

    [Inject]
    private IVehicleLightsController lightsController;

    public event System.Action<DataBusObject> OnDipLights;
    public event System.Action<DataBusObject> OnBeamLights;
    public event System.Action<DataBusObject> OnFrontFogLights;

    protected override void NetStart()
    {
        lightsStatus = new SyncLights();
        _block = new MaterialPropertyBlock();
    }

    protected override void NetUpdate()
    {
        // Nothing is read or sent until the controller reports ready.
        if (!lightsController.IsReady)
        {
            return;
        }

        // Must run before the send, so the message carries the vehicle's net id and the blinker
        // read below has a renderer.
        FindNetID();
        lightsStatus.PositionLights = lightsController.GetLightStatus(VehicleLightsController.LightID.SideLight);
        lightsStatus.BeamLights = lightsController.GetLightStatus(VehicleLightsController.LightID.DippedBeam);
        lightsStatus.FullBeamLights = lightsController.GetLightStatus(VehicleLightsController.LightID.FullBeam);
        lightsStatus.RearFogLights = lightsController.GetLightStatus(VehicleLightsController.LightID.RearFog);
        lightsStatus.FrontFogLights = lightsController.GetLightStatus(VehicleLightsController.LightID.FrontFog);
        lightsStatus.RearGearLights = lightsController.GetLightStatus(VehicleLightsController.LightID.RearGear);
        lightsStatus.BrakeLights = lightsController.GetLightStatus(VehicleLightsController.LightID.Brake);
        lightsStatus.RearEmergencyLights = lightsController.GetLightStatus(VehicleLightsController.LightID.Emergency);
        lightsStatus.RotatingLights = lightsController.GetLightStatus(VehicleLightsController.LightID.Rotary);
        lightsStatus.FrontWorkLights = lightsController.GetLightStatus(VehicleLightsController.LightID.FrontWorkLight);
        lightsStatus.BackWorkLights = lightsController.GetLightStatus(VehicleLightsController.LightID.BackWorkLight);
        // Blinkers are not taken from the controller but from the shader values already on the
        // mesh, counted as on only when exactly 1; without a renderer both keep their previous
        // values.
        if (_meshRenderer)
        {
            _meshRenderer.GetPropertyBlock(_block);
            lightsStatus.LeftBlinkerLights = _block.GetFloat("_LBlinker") == 1;
            lightsStatus.RightBlinkerLights = _block.GetFloat("_RBlinker") == 1;
        }

        // The full snapshot is sent on every network update, not only when something changes.
        CallCommand(nameof(CmdSendLights), lightsStatus);
    }


    [Command(channel = 2)]
    void CmdSendLights(SyncLights fullStatus)
    {
        // The server relays to all clients, the sender included, which is why the receiver checks
        // authority.
        CallRpc(nameof(RpcReceiveLights), fullStatus);
    }

    [ClientRpc(channel = 2)]
    void RpcReceiveLights(SyncLights fullStatus)
    {
        // The authority already drives its own lights, so it ignores its echoed state.
        if (hasAuthority)
        {
            return;
        }

        if (_firstTime)
        {
            _firstTime = false;
            // Must come before ApplyLightStatus, because it sets the _meshRenderer that ApplyLight
            // writes to, using the instanceId from this first message.
            SetParent(fullStatus);
            LoadMaterials();
        }

        ApplyLightStatus(fullStatus);
    }


    private void ApplyLightStatus(SyncLights status)
    {
        // Events fire before the lights and shader values are changed.
        SendEventsLights(status);
        ApplyLight(descriptor.PositionLights, status.PositionLights, "_Position");
        ApplyLight(descriptor.BeamLights, status.BeamLights, "_Dips");
        ApplyLight(descriptor.FullBeamLights, status.FullBeamLights, "_Beams");
        ApplyLight(descriptor.RearFogLights, status.RearFogLights, "_BFog");
        ApplyLight(descriptor.FrontFogLights, status.FrontFogLights, "_FFog");
        ApplyLight(descriptor.LeftBlinkerLights, status.LeftBlinkerLights, "_LBlinker");
        ApplyLight(descriptor.RightBlinkerLights, status.RightBlinkerLights, "_RBlinker");
        ApplyLight(descriptor.RearGearLights, status.RearGearLights, "_BackGear");
        ApplyLight(descriptor.BrakeLights, status.BrakeLights, "_Brakes");
        ApplyLight(descriptor.RearEmergencyLights, status.RearEmergencyLights, "_Emergency");
        ApplyLight(descriptor.RotatingLights, status.RotatingLights, "_R");
        ApplyLight(descriptor.FrontWorkLights, status.FrontWorkLights, "_B");
        ApplyLight(descriptor.BackWorkLights, status.BackWorkLights, "_G");
    }

    /// <summary>
    /// For each of the three tracked lights, the stored value is updated before the handler runs,
    /// so handlers receive the new value; OnBeamLights reports the full-beam key and OnDipLights
    /// the dipped-beam key.
    /// </summary>
    private void SendEventsLights(SyncLights status)
    {
        if (!status.FrontFogLights.Equals(_lightsEnabled[DataBusKey.FrontFogLights]))
        {
            _lightsEnabled[DataBusKey.FrontFogLights] = status.FrontFogLights;
            if (ObjectUtil.IsNotNull(OnFrontFogLights))
            {
                OnFrontFogLights(new DataBusObject(DataBusKey.FrontFogLights, _lightsEnabled[DataBusKey.FrontFogLights]));
            }
        }

        if (!status.FullBeamLights.Equals(_lightsEnabled[DataBusKey.FullBeamLights]))
        {
            _lightsEnabled[DataBusKey.FullBeamLights] = status.FullBeamLights;
            if (ObjectUtil.IsNotNull(OnBeamLights))
            {
                OnBeamLights(new DataBusObject(DataBusKey.FullBeamLights, _lightsEnabled[DataBusKey.FullBeamLights]));
            }
        }

        if (!status.BeamLights.Equals(_lightsEnabled[DataBusKey.BeamLights]))
        {
            _lightsEnabled[DataBusKey.BeamLights] = status.BeamLights;
            if (ObjectUtil.IsNotNull(OnDipLights))
            {
                OnDipLights(new DataBusObject(DataBusKey.BeamLights, _lightsEnabled[DataBusKey.BeamLights]));
            }
        }
    }

    /// <summary>
    /// Reading the block before setting one property keeps the other values already on the
    /// renderer, such as the blinker flags, from being reset.
    /// </summary>
    private void ApplyLight(Light[] lights, bool status, string keyForShader)
    {
        foreach (var light in lights)
        {
            light.enabled = status;
        }

        if (ObjectUtil.IsNull(_block))
        {
            return;
        }

        _meshRenderer.GetPropertyBlock(_block);
        _block.SetFloat(keyForShader, status ? 1 : 0);
        _meshRenderer.SetPropertyBlock(_block);
    }

    /// <summary>
    /// The net id is resolved only while it is still empty, but the skinned mesh is looked up again
    /// on every call.
    /// </summary>
    private void FindNetID()
    {
        if (ObjectUtil.IsNull(lightsStatus.instanceId) || lightsStatus.instanceId.IsEmpty())
        {
            lightsStatus.instanceId = descriptor.Vehicle.GetComponent<NetworkIdentity>().netId;
        }
        _meshRenderer = descriptor.Vehicle.GetComponent<VehicleMeshDescriptor>().mainSkinnedMesh;
    }

    /// <summary>
    /// Finds this client's copy of the vehicle from the sent net id, takes its skinned mesh, and
    /// places this object at the vehicle's origin with no local rotation.
    /// </summary>
    private void SetParent(SyncLights fullStatus)
    {
        var vehicle = ClientScene.FindLocalObject(fullStatus.instanceId);
        _meshRenderer = vehicle.GetComponent<VehicleMeshDescriptor>().mainSkinnedMesh;
        transform.SetParent(vehicle.transform);
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;

        // Once parented, this object's position comes from the vehicle, so its own
        // NetworkTransform is removed.
        RemoveNetworkTransform();
        PositionHandlebarLights(vehicle);
        PositionRotatingLights(vehicle);
    }

    private void RemoveNetworkTransform()
    {
        var networkTransform = transform.GetComponent<NetworkTransform>();
        if (networkTransform != null)
        {
            // The second argument allows destruction even if the component belongs to an asset.
            Object.DestroyImmediate(networkTransform, true);
        }
    }

    private void PositionHandlebarLights(GameObject vehicle)
    {
        // Passes the GetComponent methods themselves, not their results, so the utility decides
        // when the two descriptors are looked up.
        VehicleLightsUtils.PositionHandlebarLights(vehicle.GetComponent<HandlebarDescriptor>,
            descriptor.GetComponent<HandlebarElementsDescriptor>);
    }
    private void LoadMaterials()
    {
        // Includes inactive children, so lights that are currently off are also updated.
        var lights = GetComponentsInChildren<Light>(true);
        foreach (var item in lights)
        {
            // Matches only a mask made up solely of the G_UserVehicle layer; a mask that also
            // includes other layers is left unchanged.
            if (item.cullingMask == (1 << LayerMask.NameToLayer("G_UserVehicle")))
            {
                item.cullingMask = (1 << LayerMask.NameToLayer("Default"));
            }
        }
    }

    /// <summary>
    /// Moves each rotating light into the container at the same index and centres it; null
    /// containers log a warning and are skipped, and if the counts differ every container logs a
    /// warning and nothing is moved.
    /// </summary>
    private void PositionRotatingLights(GameObject vehicle)
    {
        var lasrotatorDescriptor = vehicle.GetComponent<SelectionRotatingLightContainerDescriptor>();
        if (ObjectUtil.IsNotNull(lasrotatorDescriptor))
        {
            var transforms = lasrotatorDescriptor.selectionRotatingLightContainers;
            for (int i = 0; i < transforms.Count; i++)
            {
                if (ObjectUtil.IsNull(transforms[i]))
                {
                    Debug.LogWarning("Rotary container is missing: " + i);
                }
                else if (transforms.Count != descriptor.rotatingLights.Length)
                {
                    Debug.LogWarning("VehicleLightsDescriptor" + descriptor.rotatingLights.Length + " lenght and " +
                        "SelectionRotatingLightContainerDescriptor " + transforms.Count + " length is different.");
                }
                else
                {
                    descriptor.RotatingLights[i].transform.SetParent(transforms[i]);
                    descriptor.RotatingLights[i].transform.localPosition = Vector3.zero;
                }
            }
        }
    }

    protected override bool ShouldAddBehaviour()
    {
        // This sync is added only to objects that carry a VehicleLightsDescriptor.
        return ObjectUtil.IsNotNull(GetComponent<VehicleLightsDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        descriptor = GetComponent<VehicleLightsDescriptor>();
        RemoveNetworkTransform();
    }

    protected override void DefaultConfiguration()
    {
        // Sets the send rate used by the base class for this behaviour's updates.
        sendRate = 3;
    }


    /// <summary>
    /// Clears and drops the block and the event-state dictionary when the network object is
    /// destroyed.
    /// </summary>
    public override void OnNetworkDestroy()
    {
        if (ObjectUtil.IsNotNull(_block))
        {
            _block.Clear();
            _block = null;
        }

        if (ObjectUtil.IsNotNull(_lightsEnabled))
        {
            _lightsEnabled.Clear();
            _lightsEnabled = null;
        }
    }

    /// <summary>
    /// Whole light state sent as a single command and RPC argument, together with the vehicle's net
    /// id used to find the vehicle on receiving clients.
    /// </summary>
    struct SyncLights {
        public NetworkInstanceId instanceId;
        public bool PositionLights;
        public bool BeamLights;
        public bool FullBeamLights;
        public bool RearFogLights;
        public bool FrontFogLights;
        public bool LeftBlinkerLights;
        public bool RightBlinkerLights;
        public bool RearGearLights;
        public bool BrakeLights;
        public bool RearEmergencyLights;
        public bool RotatingLights;
        public bool WarningLights;
        public bool FrontWorkLights;
        public bool BackWorkLights;
    }
}
