/*
 * Network physics add-on for a snowplow blade. Init reads the SnowPlowDescriptor from the remote
 * vehicle's graphic object, switches off both blade colliders, and ties PI_SNOWPLOW_MODE
 * registration to host start and stop. An incoming message stores the floating flag, and
 * LoadBladeMode then enables either the floating or the normal collider of each blade part.
 * Activating physics reapplies the stored mode; deactivating switches both colliders off.
 */
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using System;
using UnityEngine.Networking;
using VehicleDynamics;
using Zenject;

public class SnowplowNetPhysics : NetPhysicsBehaviour {

    private SnowPlowDescriptor _snowPlowDescriptor;

    [Inject]
    private INetworkMessageService netMessageService;

    [Inject]
    private INetworkService netService;

    [Inject]
    private IVehicleService vehicleService;

    [Inject]
    private TellaDor.Configuration.IProductModel productModel;


    private NetworkMessageID networkMessageId = null;
    private bool _isFloatingMode;

    protected override void Init() {
        // The descriptor comes from vehicleService's remote vehicle, not from this object, so
        // RemoteMotorVehicle must be set before Init runs.
        _snowPlowDescriptor = vehicleService.RemoteMotorVehicle.GraphicVehicle.GetComponent<SnowPlowDescriptor>();

        // Both colliders start off, which matches remote vision until physics is activated.
        DeactiveBladeColliders();

        SubscribeToNet();
    }

    private void SubscribeToNet() {
        netService.OnHostStarted += SubscribeMessages;
        netService.OnHostStopped += UnsubscribeMessages;
        // When already connected, registers at once instead of waiting for OnHostStarted.
        if (netService.IsConnected()) {
            SubscribeMessages();
        }
    }

    private void SubscribeMessages() {
        netMessageService.RegisterServerBroadcastOthers<SingleBoolNetMessage>(NetMessageType.PI_SNOWPLOW_MODE);
        networkMessageId = netMessageService.RegisterClientMessageHandler<SingleBoolNetMessage>(
            NetMessageType.PI_SNOWPLOW_MODE, ReceiveEvent);
    }

    private void ReceiveEvent(MessageBase netMsg) {
        SingleBoolNetMessage singleBoolNetMessage = netMsg as SingleBoolNetMessage;
        // The flag is stored so that OnPhysicsActivate can restore the same mode later.
        _isFloatingMode = singleBoolNetMessage.value;
        LoadBladeMode();
    }

    private void LoadBladeMode() {
        foreach (SnowPlowDescriptor.SnowPlowObjects snowPlowObject in _snowPlowDescriptor.snowPlowObjects) {
            snowPlowObject._floatingModeCollider.SetActive(_isFloatingMode);
            // Exactly one collider of each pair is active after this loop.
            snowPlowObject._normalModeCollider.SetActive(!_isFloatingMode);
        }
    }

    private void DeactiveBladeColliders() {
        foreach (SnowPlowDescriptor.SnowPlowObjects snowPlowObject in _snowPlowDescriptor.snowPlowObjects) {
            snowPlowObject._floatingModeCollider.SetActive(false);
            snowPlowObject._normalModeCollider.SetActive(false);
        }
    }

    private void UnsubscribeMessages() {
        netMessageService.UnRegisterClientMessageHandler(networkMessageId);
        netMessageService.UnRegisterServerMessageHandler(NetMessageType.PI_SNOWPLOW_MODE);
    }

    protected override bool ShouldAddBehaviour() {
        // Both tests are case-insensitive substring checks, so an object named "Actros 2545L
        // Platform(Clone)" passes the name test.
        return name.ToLower().Contains("actros 2545l platform") && productModel.ProductKey.ToLower().Contains("smp");

    }

    protected override void OnPhysicsActivate() {
        LoadBladeMode();
    }

    protected override void OnPhysicsDeactivate() {
        DeactiveBladeColliders();
    }
}
