using TellaDor.Services;

namespace TellaDor.HUD
{
    /// <summary>
    /// Indicador del pedal de embrague.
    /// </summary>
    public class HCOM_ClutchHandler : HCOM_PedalHandler
    {
        protected override DataBusKey PedalKey
        {
            get { return DataBusKey.ClutchPedal; }
        }
    }
}
