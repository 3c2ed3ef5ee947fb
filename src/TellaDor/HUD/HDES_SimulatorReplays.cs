/*
 * Holds a vertical layout grid, back and update buttons, and texts for the serial number and the
 * simulator PI.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Panel de resutlados
    /// </summary>
    public class HDES_SimulatorReplays : AbstractHComponentDescriptor
    {
        public VerticalLayoutGroup Grid;
        public Button BackButton; 
        public Button UpdateButton;
        public Text SerialNumberText;
        public Text SimulatorPIText;
    }
}
