/*
 * Observer panel references: two gear displays of different types, units displays for velocity and
 * RPM, and a retarder label under its own CanvasGroup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_IG_ObserverPanel: AbstractHComponentDescriptor
    {
        public LedGearText gears;
        public LedGearTMPText littleGear;
        public UnitsDisplay velocity;
        public UnitsDisplay rpm;

        public Text RetarderText;
        public CanvasGroup RetarderCanvas;
    }
}
