/*
 * Inspector tool that reads or writes one vehicle data-bus value on each vehicle update.
 */
using UnityEngine;

namespace VehiclePhysics {
    public class DatabusSpy : VehicleBehaviour {
        public enum Mode {
            Read,
            Write
        }

        [Range(0, 2)]
        public int channel = 0;
        public int id = 0;
        public int write = 0;
        public int read = 0;
        public Mode mode;

        public override void UpdateVehicle() {
            if (mode == Mode.Read) {
                read = vehicle.data.Get(channel, id);
                // The unused side is set to -1 so the inspector shows which direction is active.
                write = -1;
            } else {
                vehicle.data.Set(channel, id, write);
                read = -1;
            }
        }
    }
}
