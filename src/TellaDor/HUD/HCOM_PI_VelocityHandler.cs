/*
 * Drives the panel's velocity needle from the Velocity telemetry value after base initialization.
 */
using TellaDor.Services.Telemetry;

namespace TellaDor.HUD
{
    public class HCOM_PI_VelocityHandler : GenericPanelHandlerPI
    {
        private HDES_GP_Velocity _descriptor;
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_GP_Velocity) descriptor;
            base.InitializeComponent(screen, descriptor);
            RegisterNeedle(_descriptor.VelocityNeedle, () => NeedleValueFor(TelemetryId.Velocity));
        }
    }
}
