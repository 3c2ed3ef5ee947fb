/*
 * Pedal descriptor subtype for the accelerator that adds no fields to its base.
 */
namespace TellaDor.HUD
{
    public class HDES_AcceleratorDescriptor : HDES_PedalDescriptor
    {
    }
}
