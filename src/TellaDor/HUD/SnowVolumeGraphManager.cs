/*
 * Plots snow volume telemetry as a single graph channel, index 0, with no toggles.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;

namespace TellaDor.HUD
{
    class SnowVolumeGraphManager : TelemetryGraphManager
    {
        protected override void CreateChannels()
        {
            AddChannel(Color.blue, TelemetryId.SnowVolume, false);
        }
    }
}
