using System;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// The cargo of a VPP vehicle, on the vehicle: it holds the load (the Cargo child), tells its weights, fill level
    /// and position, sets its fill level and moves it with the vehicle. The tare is the mass of the vehicle's body
    /// when the vehicle is set up.
    /// </summary>
    public class CargoManager : MonoBehaviour, ICargo, IVehiclePhysicsReliant
    {
        [SerializeField] private CargoType type;
        [SerializeField] private float viscosity;

        private VehicleBase vehicleBase;
        private Cargo cargo;

        public event Action OnLoadChanged;

        /// <summary>
        /// The load itself.
        /// </summary>
        public Cargo Cargo => cargo;

        public float Tare { get; private set; }
        public float Payload => cargo.Payload;
        public float LoadWeight => cargo.Mass;
        public float WholeWeight => Tare + LoadWeight;
        public CargoType Type => type;
        public float Viscosity => viscosity;

        public LoadPosition LateralPosition => cargo.LateralPosition;
        public LoadPosition VerticalPosition => cargo.VerticalPosition;
        public LoadPosition LongitudinalPosition => cargo.LongitudinalPosition;

        public void SetVehiclePhysics(VehicleBase v)
        {
            vehicleBase = v;
            Tare = vehicleBase.cachedRigidbody.mass;
            cargo = GetComponentInChildren<Cargo>(true);
            cargo.OnLoadChanged += FireOnLoadChanged;
        }

        public bool IsEmpty()
        {
            return Mathf.Approximately(FillLevel(), 0f);
        }

        public bool IsFull()
        {
            return Mathf.Approximately(FillLevel(), 1f);
        }

        public float FillLevel()
        {
            return cargo.GetFillLevel();
        }

        public void SetLoadPercentage(float percentage)
        {
            cargo.SetFillLevel(percentage);
        }

        /// <summary>
        /// After the vehicle has been placed elsewhere: the load, which moved with it, keeps no velocity of its own.
        /// </summary>
        public void Reposition(Vector3 position, Quaternion rotation)
        {
            Rigidbody body = cargo.GetComponent<Rigidbody>();
            if (body != null)
            {
                body.velocity = Vector3.zero;
                body.angularVelocity = Vector3.zero;
            }
        }

        private void FireOnLoadChanged()
        {
            OnLoadChanged?.Invoke();
        }

        private void OnDestroy()
        {
            if (cargo != null)
            {
                cargo.OnLoadChanged -= FireOnLoadChanged;
            }
        }
    }
}
