/*
 * Holds the three menu Selectables for free practice, teaching plan and disconnect, with no
 * behaviour here.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Main menu panel
    /// </summary>
    public class HDES_MainMenu : AbstractHComponentDescriptor
    {
        public Selectable FreePracticeSelectable;
        public Selectable TeachingPlanSelectable;
        public Selectable DisconnectSelectable;
    }
}
