using System;
using Rewired;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// The seat button of a backhoe loader: it turns the seat between the front loader and the back excavator.
    /// </summary>
    [Serializable]
    public class BackhoeLoaderInput : VehicleComponentInput<IBackhoeLoader>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int backhoeModeButton = RewiredActions.Machinery_BackhoeMode;

        public override void Update()
        {
            if (!IsReady() || !IsButtonDown(backhoeModeButton))
            {
                return;
            }
            component.SetSeatPosition(component.SeatPosition == BackhoeLoader.SeatPositionType.front
                ? BackhoeLoader.SeatPositionType.back
                : BackhoeLoader.SeatPositionType.front);
        }
    }
}
