using Rewired;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// The mast levers of an AGX forklift: lift, tilt, side shift and forward shift, the normalized speeds that its
    /// lifter moves at.
    /// </summary>
    [System.Serializable]
    public class LifterComponentInput : VehicleComponentInput<ILifter>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int liftAxis = RewiredActions.LogSim_Lift;

        [ActionIdProperty(typeof(RewiredActions))]
        public int tiltAxis = RewiredActions.LogSim_Tilt;

        [ActionIdProperty(typeof(RewiredActions))]
        public int sideShiftAxis = RewiredActions.LogSim_SideShift;

        [ActionIdProperty(typeof(RewiredActions))]
        public int forwardShiftAxis = RewiredActions.LogSim_ForwardShift;

        public override void Update()
        {
            if (!IsReady())
            {
                return;
            }
            component.NormalizedLifterSpeedCmd = inputService.GetAxis(liftAxis);
            component.NormalizedTiltSpeedCmd = inputService.GetAxis(tiltAxis);
            component.NormalizedSideSpeedCmd = inputService.GetAxis(sideShiftAxis);
            component.NormalizedShiftSpeedCmd = inputService.GetAxis(forwardShiftAxis);
        }
    }
}
