/*
 * Telemetry descriptor subtype for the dashboard that adds no fields.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HDES_PI_Telemetry_Dashboard : HDES_PI_Telemetry
    {

    }
}
