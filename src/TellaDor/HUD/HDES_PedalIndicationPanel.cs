/*
 * Descriptor with no fields, marking the pedal indication panel.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HDES_PedalIndicationPanel : AbstractHComponentDescriptor
    {
    }
}
