using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// A tool of a machine that can hold the cargo (the front bucket or the back bucket of a backhoe loader), with the
    /// payload it can carry. Anchoring the cargo puts the load in the tool; releasing it empties the load the tool
    /// held.
    /// </summary>
    public class CargoAnchorSwitcher : MonoBehaviour
    {
        [SerializeField] private float payload;

        public float Payload => payload;

        public void Anchor(CargoManager cargoManager)
        {
            cargoManager.Cargo.transform.SetParent(transform, false);
            cargoManager.Cargo.SetPayload = payload;
        }

        public void Release(CargoManager cargoManager)
        {
            cargoManager.Cargo.EmptySuddenly();
        }
    }
}
