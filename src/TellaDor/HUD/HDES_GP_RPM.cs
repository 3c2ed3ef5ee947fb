/*
 * Holds the needle component of the RPM gauge.
 */
namespace TellaDor.HUD
{
    using UnityEngine;
    using UnityEngine.UI;

    public class HDES_GP_RPM : AbstractHComponentDescriptor
    {
        public Needle RPMNeedle;
    }
}
