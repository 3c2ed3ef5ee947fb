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

        public bool IsBrokenDown { get; private set; }

        public virtual void Setup(IUserVehicle userVehicle)
        {
            vehicle = userVehicle.Dynamics;
        }

        public virtual void Break()
        {
            IsBrokenDown = true;
        }

        public virtual void Repair()
        {
            IsBrokenDown = false;
        }

        public virtual void Dispose()
        {
        }
    }
}
