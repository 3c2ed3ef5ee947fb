namespace TellaDor.Services.Telemetry
{
    /// <summary>
    /// Scene service that records the telemetry of the user vehicle and gives its current values.
    /// </summary>
    public interface ITelemetryService : ISceneService
    {
        /// <summary>
        /// Gets the current value of a telemetry id.
        /// </summary>
        /// <param name="id">Identifier.</param>
        float GetValue(TelemetryId id);

        /// <summary>
        /// Tries to get the current value of a telemetry id.
        /// </summary>
        /// <returns><c>true</c>, if the value exists <c>false</c> otherwise.</returns>
        bool TryGetValue(TelemetryId id, out float value);

        /// <summary>
        /// Whether there is telemetry info to show.
        /// </summary>
        bool ExistsTelemetryInfo();
    }
}
