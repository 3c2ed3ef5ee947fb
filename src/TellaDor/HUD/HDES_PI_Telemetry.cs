/*
 * Holds the CanvasGroup of a telemetry panel.
 */
namespace TellaDor.HUD
{
    using UnityEngine;

    public class HDES_PI_Telemetry : AbstractHComponentDescriptor
    {
        public CanvasGroup CanvasGroup;
    }
}
