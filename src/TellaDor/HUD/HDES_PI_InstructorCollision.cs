/*
 * Holds the enable and disable buttons for instructor collision.
 */
namespace TellaDor.HUD
{
    using UnityEngine.UI;

    public class HDES_PI_InstructorCollision : AbstractHComponentDescriptor
    {
        public Selectable EnableButton;
        public Selectable DisableButton;
    }
}
