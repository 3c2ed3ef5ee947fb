/*
 * Two-wheeler variant whose gearbox is a CVT from the inspector, registered as IGearbox and
 * advanced each frame.
 */
using UnityEngine;

namespace VehicleDynamics
{
	public class Scooter : TwoWheelsVehicle
	{
		[SerializeField] private CVT cvt;

		protected override void InitVehiclePhysicsDependencyComponents()
		{
			base.InitVehiclePhysicsDependencyComponents();

			AddInteriorComponent(typeof(IGearbox), cvt);
			AddToInternalDependencies(cvt);
			InjectVehiclePhysics(cvt, false);
		}
       
        /// <summary>
        /// Overrides the inherited Update without calling it, so only the CVT is advanced.
        /// </summary>
        protected override void Update()
        {
			cvt.Update();
		}
    }
}
