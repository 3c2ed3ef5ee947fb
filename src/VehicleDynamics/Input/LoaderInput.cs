/*
 * Forwards the bucket and boom axes to the vehicle's IWheelLoader component every frame, bucket
 * first.
 */
using UnityEngine;
using Rewired;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class LoaderInput : VehicleComponentInput<IWheelLoader>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int bucketId = 253;
        [ActionIdProperty(typeof(RewiredActions))]
        public int boomId = 252;

        public override void Update()
        {
            // Axis values are passed on exactly as read; any scaling or limits are left to the
            // component.
            var bucketValue = inputService.GetAxis(bucketId);
            component.SetBucketInput(bucketValue);
            var boomValue = inputService.GetAxis(boomId);
            component.SetBoomInput(boomValue);
        }
    }
}
