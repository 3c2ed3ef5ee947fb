/*
 * Flag for a physics button that starts true on a new instance.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HDES_PI_PhysicsButton : AbstractHComponentDescriptor
    {
        public bool activatePhysics = true;
    }
}
