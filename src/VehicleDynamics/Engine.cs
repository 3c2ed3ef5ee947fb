using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// The engine of a VPP vehicle: rpm, torque, power, fuel rate and state read from the VPP bus, rpm limits from the
    /// settings of the VPP engine block. When its fuel is cut (the flow blocked, or the fuel ratio at zero) Update
    /// stops the engine through the ignition key of the VPP bus (InputData.Key = Off).
    /// </summary>
    public class Engine : IEngine, IVehiclePhysicsReliant, IInternalObjectReliant
    {
        private VehicleBase vehicleBase;
        private VehiclePhysics.Engine engineBlock;
        private bool isFuelFlowBlocked;
        private float fuelRatio = 1f;

        public bool CanStall { get; set; } = true;

        public float IdleRpm => engineBlock.settings.idleRpm;

        public float MinRpm => engineBlock.settings.idleRpm * engineBlock.settings.stallBias;

        public float MaxRpm => engineBlock.settings.rpmLimiter ? engineBlock.settings.rpmLimiterMax : engineBlock.settings.maxRpm;

        private bool IsFuelCut => isFuelFlowBlocked || Mathf.Approximately(fuelRatio, 0f);

        public void SetVehiclePhysics(VehicleBase v)
        {
            vehicleBase = v;
            GetInternalObject();
        }

        public void GetInternalObject()
        {
            engineBlock = (VehiclePhysics.Engine)vehicleBase.GetInternalObject(typeof(VehiclePhysics.Engine));
        }

        public void Update()
        {
            if (IsFuelCut && IsWorking())
            {
                vehicleBase.data.Set(Channel.Input, InputData.Key, (int)IgnitionState.Off);
            }
        }

        public float Rpm()
        {
            return Utils.GetRpm(vehicleBase);
        }

        public float Torque()
        {
            return Utils.GetEngineTorque(vehicleBase);
        }

        public float Power()
        {
            return Utils.GetEnginePower(vehicleBase);
        }

        public bool IsWorking()
        {
            return Utils.IsEngineWorking(vehicleBase);
        }

        public bool IsStalled()
        {
            return Utils.IsEngineStalled(vehicleBase);
        }

        public float GetEngineFuelRate()
        {
            return Utils.GetEngineFuelRate(vehicleBase);
        }

        public void BlockFuelFlow(bool isBlocked)
        {
            isFuelFlowBlocked = isBlocked;
        }

        public void SetFuelRatio(float ratio)
        {
            fuelRatio = ratio;
        }
    }
}
