/*
 * Sets an FSM bool to true when the main vehicle's rigidbody reports a collision while the state
 * is active. The vehicle is cached when the service signals that it is ready. If the vehicle was
 * not yet available at entry, OnUpdate attaches the handler later, and assign tracks whether that
 * has happened.
 */
using HutongGames.PlayMaker;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Set true FsmBool when a Collision occurs")]
    public class OnCollision : FsmStateAction
    {
        public FsmBool Collision;
        

        private bool assign;
        private IVehicle query;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            vehicleService.SubscribeVehicleReady(() =>
            {
                query = vehicleService.MainVehicle.Dynamics;
            });
        }

        public override void OnEnter()
        {
            if (ObjectUtil.IsNotNull(query))
            {
                query.VehicleRigidbody.OnVehicleCollision += AtCollision;
                assign = true;
            }
        }

        public override void OnUpdate()
        {
            if (!assign && ObjectUtil.IsNotNull(query))
            {
                query.VehicleRigidbody.OnVehicleCollision += AtCollision;
                assign = true;
            }
        }

        public override void OnExit()
        {
            // Clearing assign lets the next entry or update attach the handler again.
            if (ObjectUtil.IsNotNull(query))
            {
                query.VehicleRigidbody.OnVehicleCollision -= AtCollision;
                assign = false;
            }
        }

        void AtCollision(CollisionData collisionData)
        {
            // Only ever writes true; the collision data is not inspected.
            Collision.Value = true;
        }
    } 
}
