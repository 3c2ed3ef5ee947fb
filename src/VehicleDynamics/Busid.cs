using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// Ids of the VPP bus values that the driving aids, the brakes and the brake assistant read: the aids engaged
    /// (Vehicle channel, the ids of VPP's VehicleData: 17 ABS, 18 TCS, 19 ESC, 20 ASR), the braking torque of the
    /// retarder (Vehicle channel, VPP's VehicleData.RetarderTorque) and the brake, handbrake and throttle pedals
    /// (Input channel).
    /// </summary>
    public static class Busid
    {
        public const int AbsEngaged = 17;
        public const int TcsEngaged = 18;
        public const int EspEngaged = 19;
        public const int AsrEngaged = 20;
        public const int TotalBrakingSupplyByRetarder = 15;

        public const int BrakeInput = InputData.Brake;
        public const int HandBrakeInput = InputData.Handbrake;
        public const int ThrottleInput = InputData.Throttle;
    }
}
