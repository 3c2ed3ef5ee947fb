/*
 * Descriptor with no fields of its own, marking a general category.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HDES_PI_GeneralCategory : AbstractHComponentDescriptor
    {
    }
}
