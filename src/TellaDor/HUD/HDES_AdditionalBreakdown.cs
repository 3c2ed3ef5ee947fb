/*
 * Extends the breakdown warning images with an extra info frame and a locked-doors image.
 */
using UnityEngine.UI;
using TellaDor.Vehicle;
using UnityEngine;

namespace TellaDor.HUD
{
    public class HDES_AdditionalBreakdown : HDES_Breakdown
    {
        public Image AdditionalInfoFrame;
        public Image LockedDoors;
    }
}
