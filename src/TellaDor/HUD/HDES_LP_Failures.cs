/*
 * Holds one Image reference per failure or warning light of the LP failures panel, from engine
 * overheating and oil warnings to transmission interruption, with no logic here.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_LP_Failures : AbstractHComponentDescriptor
    {
        public Image EngineOverheatingFailure;

        public Image EngineFailure;
        public Image EngineOilLevelWarning;
        public Image EngineOilPressureWarning;
        public Image BrakeOilPressureWarning;
        public Image Battery;
        public Image AirScrubberObstruction;
        public Image TransmissionInterruption;
        public Image Caution;
        public Image WaterOverheating;
    }
}
