/*
 * Drives the RPM needle from the data bus RPM key, registered only when a pivot exists.
 */
using DataBus;

namespace TellaDor.HUD
{
    public class HCOM_RpmHandler : GenericPanelHandler
    {
        private HDES_GP_RPM _descriptor;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_GP_RPM)descriptor;
            base.InitializeComponent(screen, descriptor);
            if (_descriptor.RPMNeedle.Pivot != null)
                RegisterNeedle(_descriptor.RPMNeedle, () => NeedleValueFor(DataBusKey.RPM));
        }
    }
}
