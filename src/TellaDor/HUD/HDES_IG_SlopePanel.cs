/*
 * Holds two slope-related objects of the slope panel.
 */
namespace TellaDor.HUD
{
    using UnityEngine;

    public class HDES_IG_SlopePanel : AbstractHComponentDescriptor
    {
        public GameObject INFSlope;
        public GameObject SlopeSign;
    }
}
