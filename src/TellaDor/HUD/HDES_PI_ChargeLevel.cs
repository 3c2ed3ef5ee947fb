using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Holds five charge level buttons, named for 00, 25, 50, 75 and 100.
    /// </summary>
    public class HDES_PI_ChargeLevel : AbstractHComponentDescriptor
    {
        public Selectable Charge00Button;
        public Selectable Charge25Button;
        public Selectable Charge50Button;
        public Selectable Charge75Button;
        public Selectable Charge100Button;
    }
}
