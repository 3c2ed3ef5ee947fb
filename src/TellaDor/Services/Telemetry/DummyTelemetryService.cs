namespace TellaDor.Services.Telemetry
{
    /// <summary>
    /// Telemetry service of the scenes installed without telemetry: it is ready at once and has no values, so the
    /// telemetry panels remove themselves.
    /// </summary>
    public class DummyTelemetryService : ITelemetryService
    {
        public string ServiceName
        {
            get { return GetType().ToString(); }
        }

        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public void FinalizeInScene()
        {
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene() { }

        public float GetValue(TelemetryId id)
        {
            return -1f;
        }

        public bool TryGetValue(TelemetryId id, out float value)
        {
            value = -1f;
            return false;
        }

        public bool ExistsTelemetryInfo()
        {
            return false;
        }
    }
}
