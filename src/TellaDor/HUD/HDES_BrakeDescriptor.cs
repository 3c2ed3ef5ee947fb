/*
 * Pedal descriptor subtype for the brake that adds nothing to its base.
 */
namespace TellaDor.HUD
{
    public class HDES_BrakeDescriptor : HDES_PedalDescriptor
    {
    }
}
