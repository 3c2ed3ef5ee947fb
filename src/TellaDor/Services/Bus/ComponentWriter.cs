using VehicleDynamics;

namespace TellaDor.Services.Bus
{
    /// <summary>
    /// Base of the bus writers that copy the state of one interior component of a vehicle into the data bus.
    /// Create makes the writer of the vehicle's component, or gives null when the vehicle has no such component.
    /// </summary>
    public abstract class ComponentWriter<TComponent, TWriter>
        where TComponent : class
        where TWriter : ComponentWriter<TComponent, TWriter>, new()
    {
        protected IDataBusService bus;
        protected TComponent component;

        public static TWriter Create(IDataBusService bus, IVehicle vehicle)
        {
            TComponent component = vehicle.GetInteriorComponent<TComponent>();
            if (component == null)
            {
                return null;
            }

            TWriter writer = new TWriter();
            writer.Inject(bus, component);
            return writer;
        }

        protected virtual void Inject(IDataBusService bus, TComponent component)
        {
            this.bus = bus;
            this.component = component;
        }
    }
}
