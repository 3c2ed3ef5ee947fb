namespace VehicleDynamics
{
    /// <summary>
    /// The fifth wheel of a tractor unit, where a semitrailer hitches.
    /// </summary>
    public interface IFifthWheel
    {
        bool IsCoupled { get; }
        void SetState(bool newState);
    }
}
