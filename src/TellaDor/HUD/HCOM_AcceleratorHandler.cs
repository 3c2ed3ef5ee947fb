using TellaDor.Services;

namespace TellaDor.HUD
{
    /// <summary>
    /// Indicador del pedal de acelerador.
    /// </summary>
    public class HCOM_AcceleratorHandler : HCOM_PedalHandler
    {
        protected override DataBusKey PedalKey
        {
            get { return DataBusKey.GasPedal; }
        }
    }
}
