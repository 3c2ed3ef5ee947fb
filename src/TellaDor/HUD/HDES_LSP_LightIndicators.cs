/*
 * Holds eight warning-light Images for the LSP panel; it matches the LP version except that
 * Battery takes the place of FootSwitchRequired.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_LSP_LightIndicators : AbstractHComponentDescriptor
    {
        public Image Warning;
        public Image MotorFailure;
        public Image HighTemperature;
        public Image OilPressure;
        public Image SlowSpeedMode;
        public Image Battery;
        public Image ParkingBreak;
        public Image SeatBelt;
    }
}
