/*
 * Holds the needle component of the velocity gauge.
 */
namespace TellaDor.HUD
{
    using UnityEngine;
    using UnityEngine.UI;

    public class HDES_GP_Velocity: AbstractHComponentDescriptor
    {
        public Needle VelocityNeedle;
    }
}
