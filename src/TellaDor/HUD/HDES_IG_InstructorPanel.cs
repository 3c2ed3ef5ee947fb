/*
 * Instructor panel references: two gear displays, a units display for velocity and a handbrake
 * image.
 */
namespace TellaDor.HUD
{
    using UnityEngine;
    using UnityEngine.UI;
    
    public class HDES_IG_InstructorPanel : AbstractHComponentDescriptor
    {
        public LedGearTMPText gears;
        public LedGearTMPText littleGear;
        public UnitsDisplay velocity;
        public Image handBrake;
    }
}
