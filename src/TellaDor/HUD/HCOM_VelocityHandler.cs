/*
 * Drives the velocity needle from the data bus Velocity value after base initialization.
 */
namespace TellaDor.HUD
{
    public class HCOM_VelocityHandler : GenericPanelHandler
    {
        private HDES_GP_Velocity _descriptor;
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_GP_Velocity) descriptor;
            base.InitializeComponent(screen, descriptor);
            RegisterNeedle(_descriptor.VelocityNeedle, ()=>NeedleValueFor(DataBusKey.Velocity));
        }
    }
}
