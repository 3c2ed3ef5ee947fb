/*
 * Holds the user condition buttons. There are four breathalyzer levels, none, low, medium and
 * high, and three tiredness levels, none, medium and high.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_UserBehavior : AbstractHComponentDescriptor
    {
        public Selectable NoneBreathalyzerSelectable;
        public Selectable LowBreathalyzerSelectable;
        public Selectable MediumBreathalyzerSelectable;
        public Selectable HighBreathalyzerSelectable;

        public Selectable NoneTirednessSelectable;
        public Selectable MediumTirednessSelectable;
        public Selectable HighTirednessSelectable;
    }
}
