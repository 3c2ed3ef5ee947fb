/*
 * Holds four snow thickness buttons, named for thicknesses 0, 15, 30 and 40.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_SnowThickness : AbstractHComponentDescriptor
    {
        public Selectable SnowThickness0Selectable;
        public Selectable SnowThickness15Selectable;
        public Selectable SnowThickness30Selectable;
        public Selectable SnowThickness40Selectable;
    }
}
