/*
 * Holds the far and close fork separation buttons for vehicle events.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_VehicleEvents : AbstractHComponentDescriptor
    {
        public Selectable ForkSeparationFarButton;
        public Selectable ForkSeparationCloseButton;
    }
}
