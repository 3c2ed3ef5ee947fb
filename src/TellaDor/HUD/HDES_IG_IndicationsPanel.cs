/*
 * Groups an indication's image and text under a CanvasGroup body, so its alpha affects both
 * together.
 */
namespace TellaDor.HUD
{
    using TellaDor.Vehicle;
    using UnityEngine;
    using UnityEngine.UI;
    
    public class HDES_IG_IndicationsPanel : AbstractHComponentDescriptor
    {
        public Image indicationImage;
        public Text indicationText;
        public CanvasGroup indicationBody;
    }
}
