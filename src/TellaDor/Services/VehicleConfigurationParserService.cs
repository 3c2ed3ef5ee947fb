namespace TellaDor.Services
{
    /// <summary>
    /// Comes before the vehicles are created. Nothing in the sources reads a parsed vehicle configuration (the vehicle
    /// factory finds the user vehicle by the exercise parameter VEHICLE_TYPE itself, and no vehicle behaviour applies
    /// parsed settings), so it has nothing to parse: it reports ready.
    /// </summary>
    public class VehicleConfigurationParserService : IVehicleConfigurationParserService
    {
        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        public void FinalizeInScene()
        {
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene()
        {
        }
    }
}
