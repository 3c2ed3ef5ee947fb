using System;

namespace VehicleDynamics
{
    /// <summary>
    /// The fall of a two-wheeler: falling off and getting up.
    /// </summary>
    public interface IFallOff
    {
        void FallOff();
        void GetUp();
        bool IsFallOff { get; }
        event Action OnFallOff;
    }
}
