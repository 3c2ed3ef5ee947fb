/*
 * Makes a forklift's visual parts follow the physics-driven transforms on each update.
 * InitWithDependencies takes two components from the vehicle container: a descriptor of the visual
 * parts and a map of the physics parents. OnUpdate then copies the world position and rotation of
 * each map transform onto the matching visual part, wheels included. InitWithDependencies must run
 * before the first OnUpdate, because OnUpdate uses both fields without checks.
 */
using VehicleDynamics.AGX;
using VehicleDynamics.Descriptors.Algoryx;
using UnityEngine;

namespace TellaDor.Vehicles
{
    public class AGXForkliftPartsHandler : BaseUserVehicleBehaviour
    {
        private AGXFrontForkPartsDescriptor _frontForkPartsDescriptor;

        private ForkliftPhysics2VisualMap _forkliftPhysics2Visual;

        public override void InitWithDependencies(IContainer container)
        {
            _frontForkPartsDescriptor = container.GetVehicleComponent<AGXFrontForkPartsDescriptor>();
            _forkliftPhysics2Visual = container.GetVehicleComponent<ForkliftPhysics2VisualMap>();
        }

        /// <summary>
        /// Reparents an existing part under parent with its local position and rotation reset, so
        /// it sits at the parent's origin; a missing part is only logged.
        /// </summary>
        private void CreateAndParent(Transform parent, GameObject part)
        {
            if (part != null)
            {
                TransformUtils.AddChildAndResetItsLocalPositionAndRotation(parent, part.transform);
            }
            else
            {
                Debug.LogError("Cannot instantiate gameobject, part is missing");
            }
        }

        /// <summary>
        /// Reparents a wheel and zeroes only its local position; this method does not touch the
        /// rotation.
        /// </summary>
        private void ParentWheel(Transform parent, GameObject wheel)
        {
            if (wheel != null)
            {
                TransformUtils.AddChild(parent, wheel.transform);
                wheel.transform.localPosition = Vector3.zero;
            }
            else
            {
                Debug.LogError("Cannot instantiate gameobject, wheel is missing");
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // Copying world values leaves the two hierarchies unchanged. Positions are set first
            // and rotations after, and each part takes both from its own map transform.
            _frontForkPartsDescriptor.Chasis.transform.position = _forkliftPhysics2Visual.ChasisParent.position;
            _frontForkPartsDescriptor.Back.transform.position = _forkliftPhysics2Visual.BackParent.position;
            _frontForkPartsDescriptor.LeftForkNail.transform.position = _forkliftPhysics2Visual.LeftForkNailParent.position;
            _frontForkPartsDescriptor.RightForkNail.transform.position = _forkliftPhysics2Visual.RightForkNailParent.position;
            _frontForkPartsDescriptor.ExtColumn.transform.position = _forkliftPhysics2Visual.ExtColumnParent.position;
            _frontForkPartsDescriptor.IntColumn.transform.position = _forkliftPhysics2Visual.IntColumnParent.position;
            _frontForkPartsDescriptor.MidColumn.transform.position = _forkliftPhysics2Visual.MidColumnParent.position;

            _frontForkPartsDescriptor.Chasis.transform.rotation = _forkliftPhysics2Visual.ChasisParent.rotation;
            _frontForkPartsDescriptor.Back.transform.rotation = _forkliftPhysics2Visual.BackParent.rotation;
            _frontForkPartsDescriptor.LeftForkNail.transform.rotation = _forkliftPhysics2Visual.LeftForkNailParent.rotation;
            _frontForkPartsDescriptor.RightForkNail.transform.rotation = _forkliftPhysics2Visual.RightForkNailParent.rotation;
            _frontForkPartsDescriptor.ExtColumn.transform.rotation = _forkliftPhysics2Visual.ExtColumnParent.rotation;
            _frontForkPartsDescriptor.IntColumn.transform.rotation = _forkliftPhysics2Visual.IntColumnParent.rotation;
            _frontForkPartsDescriptor.MidColumn.transform.rotation = _forkliftPhysics2Visual.MidColumnParent.rotation;

            // Wheels are paired by index and the loop runs over the map's count, so the descriptor
            // must hold at least as many wheels; any extra descriptor wheels are not moved.
            for (var index = 0; index < _forkliftPhysics2Visual.Wheels.Count; index++)
            {
                _frontForkPartsDescriptor.Wheels[index].position = _forkliftPhysics2Visual.Wheels[index].position;
                _frontForkPartsDescriptor.Wheels[index].rotation = _forkliftPhysics2Visual.Wheels[index].rotation;
            }
        }
    }
}
