/*
 * Holds a Rewired action id, tagged with RewiredActions for the editor, together with a pressed
 * time.
 */
namespace TellaDor.HUD
{
    using Rewired;

    public class HDES_PI_Value : AbstractHComponentDescriptor
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int actionId;
        public float pressedTime;
    }
}
