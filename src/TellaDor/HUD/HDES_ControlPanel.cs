/*
 * Keeps the dashboard background images, with separate day and night variants, and central panel
 * images for bus and truck.
 */
namespace TellaDor.HUD
{
    using UnityEngine;
    using UnityEngine.UI;

    public class HDES_ControlPanel : AbstractHComponentDescriptor
    {
        public Image FullBackground;
        public Image DayBackground;
        public Image NightBackground;
        public Image CentralPanelBus;
        public Image CentralPanelTruck;
    }
}
