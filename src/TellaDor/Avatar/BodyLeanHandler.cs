/*
 * Rolls the rider's body to follow the motorcycle's lean input. It eases toward LeanInput times
 * maxLean at 50 degrees per second and holds the body upright while fallen off.
 */
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.Avatar
{
    public class BodyLeanHandler : BaseUserVehicleBehaviour
    {
        private IMotorcycleLean leanController;
        private Transform body;

        public float maxLean;
        private IFallOff fallOff;
        private float inclination;

        public override void InitWithDependencies(IContainer container)
        {
            leanController = container.GetVehicleComponent<IMotorcycleLean>();

            var descriptor = container.GetVehicleComponent<BodyLeanDescriptor>();

            fallOff = container.GetVehicleComponent<IFallOff>();

            body = descriptor.body;

            maxLean = descriptor.bodyMaxLean;
        }

        public override void OnUpdate()
        {
            var eulerAngles = body.localRotation.eulerAngles;
            var rollPoint = leanController.LeanInput;
            // Example: with maxLean 20 and full input from 0, the angle reaches 20 after 0.4 s. It
            // keeps tracking during a fall as well.
            inclination = Mathf.MoveTowards(inclination, rollPoint * maxLean, Time.deltaTime * 50f);
            // Only z is replaced; x and y keep their current local values.
            eulerAngles.z = fallOff.IsFallOff ? 0f : -inclination;
            body.localRotation = Quaternion.Euler(eulerAngles);
        }
    }
}
