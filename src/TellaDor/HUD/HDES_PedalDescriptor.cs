/*
 * Base pedal descriptor: a value label, a fill image, a target transform, and up and down target
 * rect transforms. HasTarget starts true, and the accelerator, brake, clutch and steer descriptors
 * inherit all of these fields.
 */
namespace TellaDor.HUD
{
    using UnityEngine;
    using UnityEngine.UI;

    public class HDES_PedalDescriptor : AbstractHComponentDescriptor
    {
        public bool HasTarget = true;
        public Text Text;
        public Image FillImage;
        public Transform TargetTransform;
        public RectTransform UpTargetTransform;
        public RectTransform DownTargetTransform;
    }
}
