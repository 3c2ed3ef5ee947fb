/*
 * Holds a restore button and a list of breakdown buttons, both typed BreakdownSelectable.
 */
using System.Collections.Generic;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_Failure : AbstractHComponentDescriptor
    {
        /// <summary>
        /// Breakdowns
        /// </summary>
        public BreakdownSelectable restoreButton;
        /// <summary>
        /// Left null until assigned, so iterating it unassigned would throw.
        /// </summary>
        public List<BreakdownSelectable> BreakdownSelectables;


    }


}
