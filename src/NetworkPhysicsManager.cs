/*
 * Switches vehicle physics between local and remote views across clients. When this client creates
 * a networked object with VPPIntegration, it stores the object and sends its net id as PI_PHYSICS.
 * A client receiving that id sets the object up as a remote vehicle: it applies the integration,
 * disables control and telemetry, adds the net physics add-ons, gathers colliders and wheels,
 * switches them off and resends its own ids. PI_PHYSICS_CHANGE messages then toggle those parts,
 * and a request to switch them on is refused while local and remote vehicles overlap.
 */
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using VehiclePhysics;
using VehiclePhysics.QuestionModule;
using Zenject;
using VehicleDynamics;
using Core.CullingSystem;

public class NetworkPhysicsManager : MonoBehaviour, IInitializable {

    [Inject]
    private IGameObjectCreationService gameObjectCreationService;
    [Inject]
    private INetworkMessageService netService;

    [Inject]
    private IVehicleService vehicleService;

    [Inject]
    private DiContainer container;


    private IEnumerator<float> sendPhysicsCoroutine;

    /// <summary>
    /// Handles returned when the client handlers are registered; OnDestroy uses them to unregister.
    /// </summary>
    private NetworkMessageID physicsMessageId;
    private NetworkMessageID changeMessageId;

    /// <summary>
    /// Net ids already set up as remote vehicles, so a repeated PI_PHYSICS for the same object is
    /// ignored.
    /// </summary>
    private List<NetworkInstanceId> remotePhysicsRegistered = new List<NetworkInstanceId>();

    /// <summary>
    /// These three lists are filled from remote vehicles in DoPhysicsConfiguration, and
    /// LocalSetStatus switches all of them together.
    /// </summary>
    private List<Collider> localColliders = new List<Collider>();
    private List<VPWheelCollider> localWheels = new List<VPWheelCollider>();
    private List<NetPhysicsBehaviour> localPhysicBehaviours = new List<NetPhysicsBehaviour>();

    /// <summary>
    /// Own physics pieces and pieces received from others; AreVehiclesOverlapping tests every pair
    /// across the two lists.
    /// </summary>
    private List<GameObject> localVehicles = new List<GameObject>();
    private List<GameObject> remoteVehicles = new List<GameObject>();

    /// <summary>
    /// Net ids of own physics pieces, kept so that SendPhysics() can announce all of them again.
    /// </summary>
    private List<NetworkInstanceId> localNetIDs = new List<NetworkInstanceId>();

    public event Action<bool> OnPhysicsChange;
    /// <summary>
    /// Holds the P_UserVehicle layer value read in Start and passed to the overlap check.
    /// </summary>
    private int layerMask = 0;


    public void Initialize() {
        // For each of the two message types, registers a server relay and a client handler.
        gameObjectCreationService.OnNetGameObjectCreation += OnGameObjectCreation;

        netService.RegisterServerBroadcastOthers<NetIdentityNetMessage>(NetMessageType.PI_PHYSICS);
        physicsMessageId = netService.RegisterClientMessageHandler<NetIdentityNetMessage>(NetMessageType.PI_PHYSICS, ReceivePhysics);

        netService.RegisterServerBroadcastOthers<PIPhysicsChangeNetMessage>(NetMessageType.PI_PHYSICS_CHANGE);
        changeMessageId = netService.RegisterClientMessageHandler<PIPhysicsChangeNetMessage>(NetMessageType.PI_PHYSICS_CHANGE, ChangePhysics);
    }

    public void Start() {
        layerMask = LayerMask.NameToLayer("P_UserVehicle");
    }

    public void OnDestroy() {

        gameObjectCreationService.OnNetGameObjectCreation -= OnGameObjectCreation;
        netService.UnRegisterClientMessageHandler(physicsMessageId);
        netService.UnRegisterClientMessageHandler(changeMessageId);

        // Behaviours are released before the lists are cleared, so each one still runs Finish.
        localPhysicBehaviours.ForEach(pb => pb.Release());
        localVehicles.Clear();
        remoteVehicles.Clear();
        remotePhysicsRegistered.Clear();
        localColliders.Clear();
        localWheels.Clear();
        localNetIDs.Clear();
        localPhysicBehaviours.Clear();

        localVehicles = null;
        remoteVehicles = null;
        remotePhysicsRegistered = null;
        localColliders = null;
        localWheels = null;
        localNetIDs = null;
        localPhysicBehaviours = null;
    }

    private void OnGameObjectCreation(GameObject go) {
        // Only objects with VPPIntegration become local vehicles and get announced.
        if (IsPhysicsPiece(go)) {
            localVehicles.Add(go);
            SendPhysics(go);
        }
    }

    protected virtual bool IsPhysicsPiece(GameObject go) {
        return ObjectUtil.IsNotNull(go.GetComponent<VPPIntegration>());
    }

    private void SendPhysics(GameObject go) {
        if (ObjectUtil.IsNull(go)) return;
        var netID = go.GetComponent<NetworkIdentity>().netId;
        // The id is remembered so that later broadcasts of all own pieces include this one.
        localNetIDs.Add(netID);
        netService.ClientSendMessageToServer(NetMessageType.PI_PHYSICS,
            new NetIdentityNetMessage(netID));
    }

    /// <summary>
    /// Runs after a remote vehicle is set up. For example, A announces its piece, B sets it up and
    /// sends its own ids, A sets up B's piece and resends its ids, and B then drops them because
    /// remotePhysicsRegistered already holds that id, which ends the exchange.
    /// </summary>
    private void SendPhysics() {
        foreach (var netID in localNetIDs) {
            netService.ClientSendMessageToServer(NetMessageType.PI_PHYSICS,
                new NetIdentityNetMessage(netID));
        }
    }

    private void ReceivePhysics(MessageBase netMsg) {
        NetIdentityNetMessage iMsg = netMsg as NetIdentityNetMessage;
        GameObject receivedVehicleGameObject = ClientScene.FindLocalObject(iMsg.instanceId);

        // Ignores objects unknown on this client and ids already set up; this check is what ends
        // the SendPhysics() exchange.
        if (ObjectUtil.IsNull(receivedVehicleGameObject) || remotePhysicsRegistered.Contains(iMsg.instanceId)) {
            return;
        }

        remotePhysicsRegistered.Add(iMsg.instanceId);
        // Destroyed remote vehicles are removed before the new one is added.
        remoteVehicles.RemoveAllNulls();
        remoteVehicles.Add(receivedVehicleGameObject);

        DoPhysicsConfiguration(receivedVehicleGameObject);
    }

    /// <summary>
    /// Virtual, so subclasses can change how a remote object is set up; objects without
    /// VPPIntegration skip straight to switching off and resending.
    /// </summary>
    protected virtual void DoPhysicsConfiguration(GameObject remotePhysicsGo) {
        if (ObjectUtil.IsNotNull(remotePhysicsGo.GetComponent<VPPIntegration>())) {
            //Because the dumper doesn't work without physics, remote physics will be always active
            remotePhysicsGo.GetComponent<VPPIntegration>().Apply();

            //Deactivation of physics control
            remotePhysicsGo.GetComponent<VehicleBase>().enabled = false;
            VPTelemetry telemetry = remotePhysicsGo.GetComponent<VPTelemetry>();
            telemetry.showTelemetry = false;
            telemetry.enabled = false;

            //We store colliders and custom physics behaviours to activate them when this enters in my physics world
            localColliders.RemoveAllNulls();
            localWheels.RemoveAllNulls();
            localPhysicBehaviours.RemoveAllNulls();

            //AddNetPhysicsComponents
            NetPhysicsBehaviourManager.AddNetPhysicsManager(remotePhysicsGo, container);

            localColliders.AddRange(remotePhysicsGo.GetComponentsInChildren<Collider>());
            localWheels.AddRange(remotePhysicsGo.GetComponentsInChildren<VPWheelCollider>());
            localPhysicBehaviours.AddRange(remotePhysicsGo.GetComponents<NetPhysicsBehaviour>());

            // Runs on every stored behaviour, including those of earlier vehicles; because of the
            // initialized flag, the repeats do nothing.
            localPhysicBehaviours.ForEach(pb => pb.Initialize());
        }

        // The new remote vehicle starts in remote vision, and this call also switches off every
        // part stored earlier.
        LocalSetStatus(false);
        SendPhysics();
    }

    private void ChangePhysics(BaseNetMessage netMsg) {
        PIPhysicsChangeNetMessage msg = netMsg as PIPhysicsChangeNetMessage;
        // Proceeds when the message is already validated, asks to switch off, or no vehicles
        // overlap. For example, an unvalidated request to switch on while a local and a remote
        // vehicle overlap sends a NETPHYSICS error instead.
        if (msg.validated || !msg.nextStatus || !AreVehiclesOverlapping()) {
            LocalSetStatus(msg.nextStatus);
            if (!msg.validated) {
                // An unvalidated request is sent again with validated set, so receivers apply it
                // without the overlap test.
                netService.ClientSendMessageToServer(NetMessageType.PI_PHYSICS_CHANGE,
                    new PIPhysicsChangeNetMessage(msg.nextStatus, true));
            }
        } else {
            netService.ClientSendErrorMessage(NetError.NETPHYSICS);
        }
    }

    //true:- local vision, false:- remote vision
    private void LocalSetStatus(bool status) {
        // Destroyed entries are dropped first, since setting enabled on a destroyed component
        // throws.
        localColliders.RemoveAllNulls();
        localWheels.RemoveAllNulls();
        localPhysicBehaviours.RemoveAllNulls();

        localColliders.ForEach(c => c.enabled = status);
        localWheels.ForEach(c => c.enabled = status);
        localPhysicBehaviours.ForEach(c => c.OnPhysicsChange(status));

        // The event is null when it has no subscribers.
        if (ObjectUtil.IsNotNull(OnPhysicsChange)) {
            OnPhysicsChange(status);
        }
    }

    private bool AreVehiclesOverlapping() {
        for (int local = 0; local < localVehicles.Count; local++) {
            for (int remote = 0; remote < remoteVehicles.Count; remote++) {
                // Returns at the first overlapping pair; with no local or no remote vehicles, the
                // loops never run and the result is false.
                if (ColliderUtils.AreGameObjectCollidersWithLocalTagOverlapping(remoteVehicles[remote], localVehicles[local], layerMask)) {
                    return true;
                }
            }
        }
        return false;
    }

    public bool IsPointInsideRemoteVehicle(Vector3 position) {
        // Tests the axis-aligned bounds of the stored remote colliders, so a point inside a box
        // but outside the actual shape still counts.
        return localColliders.Any(col => col.bounds.Contains(position));
    }

    public bool IsGameObjectOverlapsRemoteVehicle(GameObject go) {
        // The null check matters because OnDestroy sets this list to null.
        if (ObjectUtil.IsNotNull(remoteVehicles) && remoteVehicles.Count > 0) {
            foreach (var remoteVehicle in remoteVehicles) {
                if (ColliderUtils.AreGameObjectCollidersOverlapping(remoteVehicle, go, true)) {
                    return true;
                }
            }

        }

        return false;
    }
}
