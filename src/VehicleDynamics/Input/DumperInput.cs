using System;
using Rewired;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// The dump body lever of a dumper: its axis raises or lowers the body.
    /// </summary>
    [Serializable]
    public class DumperInput : VehicleComponentInput<IDumper>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int dumpAxis = RewiredActions.Machinery_Dump;

        public override void Update()
        {
            if (!IsReady())
            {
                return;
            }
            component.SetDumpInput(inputService.GetAxis(dumpAxis));
        }
    }
}
