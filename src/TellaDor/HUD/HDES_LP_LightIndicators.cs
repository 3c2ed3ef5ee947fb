/*
 * Holds eight Image references for the LP warning lights, from general warning and motor failure
 * to parking brake and seat belt, without any logic.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Panel con los indicadores del LP_LightIndicators
    /// </summary>
    public class HDES_LP_LightIndicators : AbstractHComponentDescriptor
    {
        public Image Warning;
        public Image MotorFailure;
        public Image HighTemperature;
        public Image OilPressure;
        public Image SlowSpeedMode;
        public Image FootSwitchRequired;
        public Image ParkingBreak;
        public Image SeatBelt;
    }
}
