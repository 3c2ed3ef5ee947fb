using TellaDor.Vehicles;

namespace VehicleDynamics.Breakdown
{
    /// <summary>
    /// A failure that can be injected in a user vehicle: Setup binds it to the vehicle, Break makes the
    /// vehicle fail and Repair restores it.
    /// </summary>
    [System.Serializable]
    public abstract class Breakdown
    {
        /// <summary>
        /// Physics vehicle of the user vehicle the breakdown is set up on.
        /// </summary>
        protected IVehicle vehicle;

        public abstract Id Id { get; }

        /// <summary>
        /// Localization key of the text that describes the breakdown.
        /// </summary>
        public abstract string Locution { get; }

        /// <summary>
        /// Whether the breakdown applies to the vehicle; Setup disables it when the vehicle lacks what it breaks.
        /// </summary>
        protected bool enabled = true;

        public bool IsEnabled => enabled;

        protected bool isBrokenDown;

        public bool IsBrokenDown => isBrokenDown;

        public virtual void Setup(IUserVehicle userVehicle)
        {
            vehicle = userVehicle.Dynamics;
        }

        public virtual void Break()
        {
            isBrokenDown = true;
        }

        public virtual void Repair()
        {
            isBrokenDown = false;
        }

        public virtual void Dispose()
        {
        }
    }
}
