using TellaDor.Services;

namespace TellaDor.HUD
{
    /// <summary>
    /// Indicador del pedal de freno.
    /// </summary>
    public class HCOM_BrakeHandler : HCOM_PedalHandler
    {
        protected override DataBusKey PedalKey
        {
            get { return DataBusKey.BrakePedal; }
        }
    }
}
