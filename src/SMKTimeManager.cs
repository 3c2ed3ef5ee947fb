/*
 * Tracks exercise time on both sides of a network session. When the product model is not PI,
 * InitializeExercise reads SESSION_TIME, times against the unscaled clock and answers
 * SESSIONTIME_REQUEST messages with the remaining time. On PI it polls the server every 0.1 s
 * until the first response, then counts down from the received value. Zero means no time limit.
 */
using Zenject;
using UnityEngine;
using TellaDor.Services;
using TellaDor;
using System;
using System.Collections;
using UnityEngine.Networking;
using TellaDor.Services.Network.Messages;
using TellaDor.Configuration;

public class SMKTimeManager : MonoBehaviour
{
    private IContextService _contextService;
    private INetworkMessageService _netService;
    private IConfiguration _configuration;
    private INetworkService _networkService;
    private NetworkMessageID networkMessageId;

    private Coroutine _requestTimeCoroutine;
    private float _exerciseTime;
    private float _initialTime;
    private bool _isInfinite;
    private bool _initialTimePI;
    private bool _exerciseStarted;

    public bool IsInfinite => _isInfinite;
    public event Action OnExerciseCompleted;

    [Inject]
    void Init(IContextService contextService, INetworkMessageService netService, IConfiguration configuration, INetworkService networkService)
    {
        _contextService = contextService;
        _netService = netService;
        _configuration = configuration;
        _networkService = networkService;

        // Only the non-PI side serves time requests; PI registers its response handler on each
        // client connection instead.
        if (_configuration.ProductModel.IsPI == false)
            _netService.RegisterServerMessageHandler(NetMessageType.SESSIONTIME_REQUEST, OnSessionTimeRequest);

        _networkService.OnClientConnected += OnClientConnected;
        _networkService.OnClientDisconnected += OnClientDisconnected;
    }

    private void OnClientDisconnected(NetworkConnection conn)
    {
        if (_configuration.ProductModel.IsPI)
            _netService.UnRegisterClientMessageHandler(networkMessageId);
    }

    private void OnClientConnected(NetworkConnection conn)
    {
        // The returned id is kept so the handler can be unregistered on disconnect.
        if (_configuration.ProductModel.IsPI)
            networkMessageId = _netService.RegisterClientMessageHandler<FloatNetMessage>(NetMessageType.SESSIONTIME_RESPONSE, OnSessionTimeResponse);
    }

    public void InitializeExercise()
    {
        if (_configuration.ProductModel.IsPI == false)
        {
            // Parse fails if the parameter is not a number; the value is in seconds, since it is
            // compared with unscaled time.
            _exerciseTime = float.Parse(_contextService.OriginalExerciseParameteres["SESSION_TIME"]);
            _initialTime = Time.unscaledTime;

            _exerciseStarted = true;

            if (CheckInfiniteTime())
                return;

            // Checks once per second, starting now; the method is found by name, so it must keep
            // that name.
            InvokeRepeating("UpdateShowTime", 0, 1);
        }
        else
        {
            _initialTimePI = true;
            _requestTimeCoroutine = StartCoroutine(RequestSessionTime());
        }
    }

    private bool CheckInfiniteTime()
    {
        // Exactly zero counts as unlimited, and then no countdown is scheduled.
        _isInfinite = _exerciseTime.Equals(0);
        return _isInfinite;
    }

    private void UpdateShowTime()
    {
        if (GetRemainingTime() <= 0)
        {
            if (ObjectUtil.IsNotNull(OnExerciseCompleted))
                OnExerciseCompleted();

            CancelInvoke();
        }
    }

    IEnumerator RequestSessionTime()
    {
        WaitForSeconds waitTime = new WaitForSeconds(0.1f);

        while(true)
        {
            _netService.ClientSendMessageToServer(NetMessageType.SESSIONTIME_REQUEST);
            yield return waitTime;
        }
    }

    public float GetRemainingTime()
    {
        // While the time is unlimited, or while PI still waits for its first response, the stored
        // time is returned without counting down.
        if (_isInfinite || _initialTimePI)
            return _exerciseTime;

        // For example, 300 s started at unscaled time 100 leaves 300 - (160 - 100) = 240 at time
        // 160.
        return _exerciseTime - (Time.unscaledTime - _initialTime);
    }

    public float GetCurrentTime()
    {
        if (!_exerciseStarted) 
            return 0;

        return Time.unscaledTime - _initialTime;
    }

    public string GetFormattedCurrentTime()
    {
        // Only minutes and seconds are shown, so 3725 elapsed seconds read 02:05 and the hour is
        // dropped.
        var ts = TimeSpan.FromSeconds(_exerciseStarted ? Time.unscaledTime - _initialTime : 0);
        return $"{ts.Minutes:D2}:{ts.Seconds:D2}";
    }

    public void FinalizeExercise()
    {
        CancelInvoke();
        _exerciseTime = 0;
        _exerciseStarted = false;
    }

    void OnSessionTimeRequest(NetworkMessage netMsg)
    {
        _netService.ServerSendMessageToAll(NetMessageType.SESSIONTIME_RESPONSE, new FloatNetMessage(GetRemainingTime()));
    }

    void OnSessionTimeResponse(BaseNetMessage netMsg)
    {
        // Responses keep arriving while polling runs; only the first one after InitializeExercise
        // is used.
        if (!_initialTimePI)
            return;

        StopCoroutine(_requestTimeCoroutine);
        _requestTimeCoroutine = null;

        _initialTimePI = false;

        FloatNetMessage floatMsg = netMsg as FloatNetMessage;

        // The clock restarts locally from the server's remaining time, so elapsed time here counts
        // from the response.
        _initialTime = Time.unscaledTime;
        _exerciseTime = floatMsg.value;

        if (CheckInfiniteTime())
            return;

        InvokeRepeating("UpdateShowTime", 0, 1);
    }

    private void OnDestroy()
    {
        if (ObjectUtil.IsNotNull(_networkService))
        {
            _networkService.OnClientConnected -= OnClientConnected;
            _networkService.OnClientDisconnected -= OnClientDisconnected;
        }

        if (_configuration.ProductModel.IsPI == false && ObjectUtil.IsNotNull(_netService))
            _netService.UnRegisterServerMessageHandler(NetMessageType.SESSIONTIME_REQUEST);
    }
}
