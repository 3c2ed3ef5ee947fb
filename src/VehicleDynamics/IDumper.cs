using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// The dump body of a dumper.
    /// </summary>
    public interface IDumper
    {
        void SetDumpInput(float input);
        Quaternion DumpLocalRotation { get; }
        float DumpPosition { get; }
    }
}
