using System;

namespace VehicleDynamics
{
    /// <summary>
    /// The cargo of a vehicle: its weights (tare, payload, load and whole), how full it is, where the load sits and
    /// the load's material and viscosity. OnLoadChanged fires when a change of the load has completed.
    /// </summary>
    public interface ICargo
    {
        event Action OnLoadChanged;

        float Tare { get; }
        float Payload { get; }
        float LoadWeight { get; }
        float WholeWeight { get; }
        CargoType Type { get; }
        float Viscosity { get; }

        LoadPosition LateralPosition { get; }
        LoadPosition VerticalPosition { get; }
        LoadPosition LongitudinalPosition { get; }

        bool IsEmpty();
        bool IsFull();
        float FillLevel();
        void SetLoadPercentage(float percentage);
    }
}
