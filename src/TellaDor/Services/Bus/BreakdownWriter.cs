using System.Collections.Generic;
using VehicleDynamics.Breakdown;

namespace TellaDor.Services.Bus
{
    /// <summary>
    /// Writes whether the vehicle is broken down, the id of the last breakdown broken of those that still are (-1 when
    /// none is) and whether its fuel fails (its no-fuel breakdown is broken), following the breakdown controller.
    /// </summary>
    public class BreakdownWriter : ComponentWriter<IBreakdownController, BreakdownWriter>, IBusWriter
    {
        private readonly List<Breakdown> brokenDown = new List<Breakdown>();

        protected override void Inject(IDataBusService bus, IBreakdownController component)
        {
            base.Inject(bus, component);
            component.OnToggled += OnToggled;
        }

        private void OnToggled(Breakdown breakdown)
        {
            brokenDown.Remove(breakdown);
            if (breakdown.IsBrokenDown)
            {
                brokenDown.Add(breakdown);
            }
        }

        public void Write()
        {
            bus.Write(DataBusKey.IsBrokenDown, brokenDown.Count > 0);
            bus.Write(DataBusKey.BreakdownId, brokenDown.Count > 0 ? (int)brokenDown[brokenDown.Count - 1].Id : -1);
            bus.Write(DataBusKey.FuelFailure, brokenDown.Exists(breakdown => breakdown.Id == Id.NoFuel));
        }

        public void Dispose()
        {
            component.OnToggled -= OnToggled;
        }
    }
}
