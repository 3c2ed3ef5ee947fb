/*
 * Groups Image references for the LP fork controller panel: two vehicle pictures and the lift,
 * tilt, side-shift and forward-shift indicators.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Panel con los indicadores del LP_ForkController
    /// </summary>
    public class HDES_LP_ForkController : AbstractHComponentDescriptor
    {
        public Image Toyota8FGVehicle;
        public Image StillFMX20Vehicle;
        public Image LiftInput;
        public Image TiltInput;
        public Image SideShifter;
        public Image ForwardShifter;
    }
}
