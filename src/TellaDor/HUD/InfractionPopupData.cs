/*
 * Popup data that also carries the category InfractionPopup uses for colouring.
 */
using TellaDor.Services.Infraction;

namespace TellaDor.HUD
{
    public class InfractionPopupData : PopUpData
    {
        public Category InfractionCategory { get; set; }
    }
}
