// Stand-in for Vehicle Physics Pro's data bus (VehiclePhysics.DataBus) and the constant classes that name its
// channels and keys (Channel, Channels, InputData, Input, VehicleData): int values by channel and key, holding what
// the code and the host write. Values are scaled ints, as in VPP (x1000 for physical values, x10000 for inputs).
namespace VehiclePhysics
{
    public class DataBus
    {
        // Channels 0 (Input), 1 (Vehicle) and 2 (settings), of 64 keys each.
        private const int ChannelCount = 3;
        private const int ChannelSize = 64;

        // The values: bus[channel][key].
        public readonly int[][] bus;

        public DataBus()
        {
            bus = new int[ChannelCount][];
            for (int i = 0; i < ChannelCount; i++)
            {
                bus[i] = new int[ChannelSize];
            }
        }

        public int Get(int channel, int key)
        {
            return bus[channel][key];
        }

        // The values of a channel, by key (the array itself: writing into it sets them).
        public int[] Get(int channel)
        {
            return bus[channel];
        }

        public void Set(int channel, int key, int value)
        {
            bus[channel][key] = value;
        }
    }

    public static class Channel
    {
        public const int Input = 0;
        public const int Vehicle = 1;
    }

    // The older name of Channel.
    public static class Channels
    {
        public const int Input = Channel.Input;
    }

    // Keys of the Input channel (axes x10000).
    public static class InputData
    {
        public const int Steer = 0;
        public const int Throttle = 1;
        public const int Brake = 2;
        public const int Handbrake = 3;
        public const int Clutch = 4;
        public const int Key = 9;
    }

    // The older name of InputData.
    public static class Input
    {
        public const int Steer = InputData.Steer;
        public const int Throttle = InputData.Throttle;
        public const int Handbrake = InputData.Handbrake;
        public const int Clutch = InputData.Clutch;
    }

    // Keys of the Vehicle channel (physical values x1000).
    public static class VehicleData
    {
        public const int Speed = 0;
        public const int EngineRpm = 1;
        public const int EngineStalled = 2;
        public const int EngineWorking = 3;
        public const int EngineLoad = 6;
        public const int EngineTorque = 7;
        public const int EnginePower = 8;
        public const int EngineFuelRate = 9;
        public const int GearboxGear = 12;
        public const int GearboxShifting = 14;
    }
}
