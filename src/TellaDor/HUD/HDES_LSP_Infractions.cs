using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Slot array sizes come from the inspector; nothing in this code fixes their length.
    /// </summary>
    public class HDES_LSP_Infractions : AbstractHComponentDescriptor
    {
        // Those are fixed to 3
        public Text[] InfractionsSlot;

        // Those are fixed to 2
        public Text[] PraxisSlot;
    }
}
