/*
 * Holds Image references for the LP light indicators: beams, front and rear lights, blinkers and
 * warning.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_LP_Lights : AbstractHComponentDescriptor
    {
        public Image BeamLights;
        public Image FrontLights;
        public Image RearLights;
        public Image LeftBlinker;
        public Image RightBlinker;
        public Image Warning;
    }
}
