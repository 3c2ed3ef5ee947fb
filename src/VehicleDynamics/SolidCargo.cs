using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// The solid load of a vehicle (sand, rocks, boxes): a body whose mass is the load's.
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class SolidCargo : BaseSolidCargo
    {
        public override float Mass => mass;

        public override void SetMass(float m)
        {
            mass = m;
            GetComponent<Rigidbody>().mass = m;
        }
    }
}
