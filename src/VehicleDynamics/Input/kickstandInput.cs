using System;
using Rewired;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// The kickstand switch of a two-wheeler: the kickstand is down while it is on.
    /// </summary>
    [Serializable]
    public class kickstandInput : VehicleComponentInput<IKickstand>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int kickstandButton = RewiredActions.Motorcycle_KickStand;

        public override void Update()
        {
            if (!IsReady())
            {
                return;
            }
            component.Mount(IsButton(kickstandButton));
        }
    }
}
