using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.Telemetry
{
    /// <summary>
    /// Telemetry ids that a vehicle records (the default configuration when there is no filter).
    /// </summary>
    public class TelemetryFilter : ScriptableObject
    {
        public List<int> idsToAdd;
    }
}
