/*
 * Pedal descriptor for steering that adds a left fill image beside the inherited fill image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_SteerDescriptor : HDES_PedalDescriptor
    {
        public Image FillImageLeft;
    }
}
