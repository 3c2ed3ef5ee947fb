using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// Ids of the VPP bus values that the driving aids and the brake assistant read: the aids engaged (Vehicle channel,
    /// the ids of VPP's VehicleData: 17 ABS, 18 TCS, 19 ESC, 20 ASR) and the brake and throttle pedals (Input channel).
    /// </summary>
    public static class Busid
    {
        public const int AbsEngaged = 17;
        public const int TcsEngaged = 18;
        public const int EspEngaged = 19;
        public const int AsrEngaged = 20;

        public const int BrakeInput = InputData.Brake;
        public const int ThrottleInput = InputData.Throttle;
    }
}
