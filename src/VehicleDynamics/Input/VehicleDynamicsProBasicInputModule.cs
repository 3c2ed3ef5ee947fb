/*
 * Base for input modules that write integer values into a VehicleBase's data. Init caches the
 * VehicleBase of the given Vehicle, SetValue writes to the Input channel, and GetData reads any
 * channel.
 */
namespace VehicleDynamics.Input
{
    using TellaDor.Services;
    using VehiclePhysics;

    public class VehicleDynamicsProBasicInputModule : BaseInputModule
    {
        protected VehicleBase vehicleBase;

        /// <summary>
        /// Sets the fields itself instead of calling the base Init. The cast throws
        /// InvalidCastException if v is not a Vehicle.
        /// </summary>
        public override void Init(IVehicle v, IInputService input)
        {
            vehicle = v;
            vehicleBase = ((Vehicle)v).VehicleBase;
            inputService = input;
        }

        /// <summary>
        /// Ready once both the vehicle base and input service are non-null, then latched.
        /// </summary>
        public override bool IsReady()
        {
            if (!isReady)
                isReady = ObjectUtil.IsNotNull(vehicleBase) && ObjectUtil.IsNotNull(inputService);
            return isReady;
        }

        protected override void SetValue(int idValue, int value)
        {
            vehicleBase.data.Set(Channel.Input, idValue, value);
        }

        protected virtual int GetData(int idChannel, int idValue)
        {
            return vehicleBase.data.Get(idChannel, idValue);
        }

        protected void SetAxisValue(int axisId, int idValue)
        {
            int value = Utils.Float2ODBII(inputService.GetAxis(axisId), 10000);
            SetValue(idValue, value);
        }
    }
}
