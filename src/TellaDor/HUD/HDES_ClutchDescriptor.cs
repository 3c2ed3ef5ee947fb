/*
 * Pedal descriptor subtype for the clutch that adds nothing to its base.
 */
namespace TellaDor.HUD
{
    public class HDES_ClutchDescriptor : HDES_PedalDescriptor
    {
    }
}
