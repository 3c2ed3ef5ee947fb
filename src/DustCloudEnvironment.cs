/*
 * Toggles a dust cloud on the main vehicle, allowed only in daytime with SUNNY or CLOUDY weather.
 * The first allowed Refresh spawns the cloud over the network, and OnNetSpawn finishes setup;
 * later calls just switch the emitter. Each change goes to OnEnvEvent listeners and to the server,
 * and other clients apply received values in onEvent. An environment change that breaks the
 * conditions turns a visible cloud off.
 */
using System;
using System.Collections.Generic;
using Rewired;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Network;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using VehicleDynamics;
using Zenject;

public class DustCloudEnvironment : EnvironmentEvent, IInitializeInScene, IFinalizeInScene
{
    private IGameObjectCreationService _gameObjectCreationService;
    private IEnvironmentService _envService;
    private IVehicleService _vehicleService;
    private IInputService _inputService;
    private INetworkMessageService _netMessage;

    /// <summary>
    /// Before the first spawn this is the object that NetCreate clones. Afterwards it points at the
    /// spawned or found instance.
    /// </summary>
    [SerializeField]
    private DustCloud _dustCloud;

    public bool _isVisible;

    /// <summary>
    /// Input id used by both subscribe and unsubscribe; the two calls must pass the same value.
    /// </summary>
    private int dustCloudInput = 225;
    /// <summary>
    /// Chooses between spawning a cloud and toggling an existing one.
    /// </summary>
    private bool _init;

    private NetworkMessageID netMessageId;

    private List<EnvironmentParams.TWeather> _weatherAllowed = new List<EnvironmentParams.TWeather>()
    {
        EnvironmentParams.TWeather.SUNNY,
        EnvironmentParams.TWeather.CLOUDY,
    };

    public override event EnvironmentEventDelegate OnEnvEvent;

    [Inject]
    private void Inject(IOrchestrator o, IGameObjectCreationService s, IEnvironmentService e, IVehicleService v, IInputService i, INetworkMessageService nm)
    {
        _gameObjectCreationService = s;
        _envService = e;
        _vehicleService = v;
        _inputService = i;
        _netMessage = nm;

        _netMessage.RegisterServerBroadcastOthers<SingleBoolNetMessage>(NetMessageType.ENVIRONMENT_EVENT);

        // The returned id is kept so that FinalizeInScene can remove this handler.
        netMessageId = _netMessage.RegisterClientMessageHandler<SingleBoolNetMessage>(NetMessageType.ENVIRONMENT_EVENT, onEvent);

        SubscribeToFlow(o);
    }

    /// <summary>
    /// Applies a remote toggle. The first message finds a DustCloud already in the scene instead of
    /// spawning one. Listeners are notified, but nothing is sent back to the server.
    /// </summary>
    private void onEvent(BaseNetMessage msg)
    {
        SingleBoolNetMessage message = msg as SingleBoolNetMessage;

        _isVisible = message.value;

        if (!_init)
        {
            _dustCloud = FindObjectOfType<DustCloud>();
            _dustCloud.Init();
            _init = true;
        }

        _dustCloud.EmitterEnabled(_isVisible);

        if (ObjectUtil.IsNotNull(OnEnvEvent))
        {
            OnEnvEvent(this, _isVisible);
        }
    }

    /// <summary>
    /// Acts only while the cloud is visible. At night, or in weather outside the list, Refresh
    /// flips _isVisible to false, stops the emitter and announces the change.
    /// </summary>
    private void OnEnvConfiguration(IEnvironmentConfiguration environmentConfiguration)
    {
        if (!_isVisible)
        {
            return;
        }

        if (environmentConfiguration.CurrentDaytime == EnvironmentParams.TDaytime.NIGHT)
        {
            Refresh();
            return;
        }

        if (!_weatherAllowed.Contains(environmentConfiguration.CurrentWeather))
        {
            Refresh();
            return;
        }
    }

    public void SubscribeToFlow(IOrchestrator orchestrator)
    {
        orchestrator.SubscribeInitializeInScene(this);
        orchestrator.SubscribeFinalizeInScene(this);
    }

    public void InitializeInScene()
    {
        _inputService.SubscribeButtonPressed(OnDustCloud, dustCloudInput);
        _envService.OnEnvConfiguration += OnEnvConfiguration;

        _isVisible = false;
        _init = false;
    }

    public void FinalizeInScene()
    {
        _netMessage.UnRegisterClientMessageHandler(netMessageId);
        _inputService.UnsubscribeButtonPressed(OnDustCloud, dustCloudInput);
        _envService.OnEnvConfiguration -= OnEnvConfiguration;

        if (_weatherAllowed != null)
        {
            _weatherAllowed.Clear();
        }

        _weatherAllowed = null;
    }

    /// <summary>
    /// At night or in disallowed weather, sends an ENVIRONMENT error instead of toggling.
    /// </summary>
    private void OnDustCloud(InputEventData obj)
    {
        if (_envService.EnvironmentConfig.CurrentDaytime == EnvironmentParams.TDaytime.NIGHT)
        {
            _netMessage.ClientSendErrorMessage(NetError.ENVIRONMENT);
            return;
        }

        if (!_weatherAllowed.Contains(_envService.EnvironmentConfig.CurrentWeather))
        {
            _netMessage.ClientSendErrorMessage(NetError.ENVIRONMENT);
            return;
        }

        Refresh();
    }
    
    private void Refresh()
    {
        // Flips the value first, so both the spawn path and the toggle path use the new value.
        _isVisible = !_isVisible;

        if (!_init)
        {
            CreateDustCloud();
            // Removing before adding keeps a single subscription, even though InitializeInScene
            // already added one.
            _envService.OnEnvConfiguration -= OnEnvConfiguration;
            _envService.OnEnvConfiguration += OnEnvConfiguration;
        }
        else
        {
            _dustCloud.EmitterEnabled(_isVisible);
            SendEnvEvent();
        }

    }

    private void CreateDustCloud()
    {
        _gameObjectCreationService.NetCreate(_dustCloud.gameObject, OnNetSpawn);
    }

    /// <summary>
    /// Swaps the template reference for the spawned component and parents the cloud to the main
    /// vehicle. Only then does it mark setup done and send the event.
    /// </summary>
    private void OnNetSpawn(GameObject gameObject)
    {
        _dustCloud = gameObject.GetComponent<DustCloud>();
        _dustCloud.Init();
        _dustCloud.EmitterEnabled(_isVisible);
        _vehicleService.MainVehicle.AddChild(gameObject.transform);
        _init = true;
        SendEnvEvent();
    }

    private void SendEnvEvent()
    {
        // The server message goes out only when OnEnvEvent has a listener.
        if (ObjectUtil.IsNotNull(OnEnvEvent))
        {
            OnEnvEvent(this, _isVisible);
            _netMessage.ClientSendMessageToServer(NetMessageType.ENVIRONMENT_EVENT, new SingleBoolNetMessage(_isVisible));
        }
    }

}
