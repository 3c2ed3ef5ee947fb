using System;
using TellaDor.Services;
using TellaDor.Services.Telemetry;

namespace TellaDor.Services {

    /// <summary>
    /// GetValue returns 0 on error, so a real zero reading cannot be told apart from a failure. Use
    /// TryGetValue when the difference matters.
    /// </summary>
    public interface IGlobalTelemetryService : IGlobalService {
        event Action OnSceneTelemetryServiceReady;
        event Action OnSceneTelemetryServiceNoReady;
        event Action OnPauseGraph;
        event Action OnPlayGraph;

        /// <summary>
        /// Gets the value in case of error returns 0
        /// </summary>
        /// <param name="id">Identifier.</param>
        float GetValue(TelemetryId id);

        /// <summary>
        /// Tries to get the value returns if was errorless of not
        /// </summary>
        /// <returns><c>true</c>, if the value exists <c>false</c> otherwise.</returns>
        /// <param name="id">Identifier.</param>
        /// <param name="value">Value.</param>
        bool TryGetValue(TelemetryId id, out float value);

        bool AmSubscribedToService();

        /// <summary>
        /// A scene ITelemetryService subscribes here. Check AmSubscribedToService before relying on
        /// the values.
        /// </summary>
        void SubscribeTelemetryService(ITelemetryService telemetryService);

        void UnsubscribeTelemetryService();

        HUDVehicleData VehicleInfo { get; }

        bool TelemetryPaused();
    }
}
