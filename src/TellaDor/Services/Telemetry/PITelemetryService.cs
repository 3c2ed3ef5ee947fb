using Zenject;

namespace TellaDor.Services.Telemetry
{
    /// <summary>
    /// Telemetry of the instructor post: the values of the student's vehicle that the simulator sends over the network.
    /// It is the scene's telemetry of the global telemetry service (the instructor's graphs) while the scene lives.
    /// </summary>
    public class PITelemetryService : MonoService, ITelemetryService
    {
        [Inject] private INetworkMessageService netMessageService;
        [Inject] private IGlobalTelemetryService _globalTelemetryService;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        private NetTelemetryManager netTelemetry;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (CheckInstance())
            {
                OnServiceFailed?.Invoke(this, 19, 1, string.Format("Service {0} has been instanced twice", ServiceName));
                return;
            }

            _globalTelemetryService.SubscribeTelemetryService(this);

            netTelemetry = new NetTelemetryManager();
            netTelemetry.InitReceiveMode(netMessageService);

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public void FinalizeInScene()
        {
            _globalTelemetryService.UnsubscribeTelemetryService();

            netTelemetry?.Close();
            netTelemetry = null;
            IsServiceReady = false;
        }

        // The post's exercise has ended: it tells the simulator that it no longer follows it (CLIENT_NOT_READY), whose
        // telemetry then stops before the handler goes with the scene.
        public void OnExerciseEndInScene()
        {
            netMessageService.ClientSendMessageToServer(NetMessageType.CLIENT_NOT_READY);
        }

        public float GetValue(TelemetryId id)
        {
            float value;
            return TryGetValue(id, out value) ? value : -1f;
        }

        public bool TryGetValue(TelemetryId id, out float value)
        {
            value = -1f;
            return netTelemetry != null && netTelemetry.TryGetValue(id.Id, out value) && value != -1f;
        }

        /// <summary>
        /// The simulator the instructor post is connected to always sends its telemetry.
        /// </summary>
        public bool ExistsTelemetryInfo()
        {
            return true;
        }
    }
}
