/*
 * Unity ScriptableObject asset whose only data is a list of integer ids.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.Telemetry
{
    public class TelemetryToBabel : ScriptableObject
    {
        public List<int> idsToSend;
    }
}
