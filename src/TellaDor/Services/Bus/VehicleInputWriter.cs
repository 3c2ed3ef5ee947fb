/*
 * Publishes driver input on the data bus. The constructor looks up the main vehicle's input and
 * brakes components once, plus one input component per trailer, so trailers added later are not
 * seen. Write then sends the retarder and clutch values and a combined trailer brake flag. It also
 * sends the steering, pedal and horn axes from the input service when one is present.
 */
using System.Linq;
using UnityEngine;
using VehicleDynamics;
using TellaDor.Vehicles;

namespace TellaDor.Services.Bus
{
    public class VehicleInputWriter : IBusWriter
    {
        IVehicleInput mainVehicleInput;
        IVehicleInput[] trailersInput;
        IVehicleBrakes vehicleBrakes;
        IDataBusService bus;
        IInputService inputService;

        public static VehicleInputWriter Create(IDataBusService bus, IVehicleService vehicleService, IInputService inputService)
        {
            return new VehicleInputWriter(bus, vehicleService, inputService);
        }

        public VehicleInputWriter(IDataBusService bus, IVehicleService vehicleService, IInputService inputService)
        {
            this.bus = bus;
            this.inputService = inputService;
            this.mainVehicleInput = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleInput>();
            this.trailersInput = vehicleService.Trailers.Select(t => t.Dynamics.GetInteriorComponent<IVehicleInput>()).ToArray();
            vehicleBrakes = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleBrakes>();
        }

        public void Write()
        {
            // The retarder and clutch values are skipped entirely when the main vehicle has no
            // input component.
            if (mainVehicleInput != null)
            {
                bus.Write(DataBusKey.Retarder, vehicleBrakes.RetarderLevel());
                bus.Write(DataBusKey.RetarderTorque, vehicleBrakes.RetarderTorque());
                bus.Write(DataBusKey.ClutchPedal, mainVehicleInput.ClutchPedal());
            }

            // The flag is true only when there is at least one trailer and every trailer reports
            // its brake. With no trailers it starts false and stays false. With two trailers
            // reporting true and false, the result is false.
            bool isTrailerBrake = trailersInput.Length > 0;
            for (int i = 0; i < trailersInput.Length; i++)
            {
                isTrailerBrake &= trailersInput[i].IsTrailerBrake();
            }
            bus.Write(DataBusKey.IsTrailerBrake, isTrailerBrake);
            this.WriteWithInputService();
        }

        void WriteWithInputService()
        {
            if (inputService != null)
            {
                bus.Write(DataBusKey.SteerPosition, inputService.GetAxis(InputIDs.SteeringWheel));
                bus.Write(DataBusKey.GasPedal, inputService.GetAxis(InputIDs.GasPedal));
                bus.Write(DataBusKey.BrakePedal, inputService.GetAxis(InputIDs.BrakePedal));
                bus.Write(DataBusKey.Horn, inputService.GetAxis(InputIDs.Horn));
            }
        }

        public void Dispose()
        {
            trailersInput = null;
        }
    }
}
