/*
 * Holds the navigation arrow's transform, its overlay canvas, the distance text, a background
 * image and an AngleOffset value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_IG_NavigationSystem : AbstractHComponentDescriptor
    {
        public RectTransform overlayCanvas;
        public RectTransform arrowSpriteRectTransform;
        public Text distanceText;
        public Image Background;
        public float AngleOffset;
    }
}
