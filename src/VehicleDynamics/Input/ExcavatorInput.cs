/*
 * Forwards five excavator axes (swing, boom, stick, bucket and side shift) to the excavator
 * component every frame once it is ready, one setter per joint. The values go through exactly as
 * the input service returns them, with no scaling here. Because every setter runs each frame, a
 * centered stick sends its rest value rather than leaving the last one in place.
 */
using System;
using Rewired;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// The joysticks of an excavator: swing, boom, stick, bucket and side shift.
    /// </summary>
    [Serializable]
    public class ExcavatorInput : VehicleComponentInput<IExcavator>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int swingAxis = RewiredActions.Machinery_Swing;

        [ActionIdProperty(typeof(RewiredActions))]
        public int boomAxis = RewiredActions.Machinery_Boom;

        [ActionIdProperty(typeof(RewiredActions))]
        public int stickAxis = RewiredActions.Machinery_Stick;

        [ActionIdProperty(typeof(RewiredActions))]
        public int bucketAxis = RewiredActions.Machinery_Bucket;

        [ActionIdProperty(typeof(RewiredActions))]
        public int sideshiftAxis = RewiredActions.Machinery_SideshiftMQ;

        public override void Update()
        {
            if (!IsReady())
            {
                return;
            }
            // Each joint reads only its own axis field, so remapping a joint means changing that
            // field's action id, not this code.
            component.SetSwingInput(inputService.GetAxis(swingAxis));
            component.SetBoomInput(inputService.GetAxis(boomAxis));
            component.SetStickInput(inputService.GetAxis(stickAxis));
            component.SetBucketInput(inputService.GetAxis(bucketAxis));
            component.SetSideshiftInput(inputService.GetAxis(sideshiftAxis));
        }
    }
}
