/*
 * Decides on entering the state whether the user vehicle is close enough to the selected bus stop,
 * firing ContinueEvent or IncorrectEvent. The stop's bounds and collider transform are read from
 * the passengers service. A ray is then cast across the stop against only the user vehicle layer,
 * and the hit distance is compared with MaxDistanceToBusStop.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;
using UnityEngine;
using TellaDor.PlayMaker;


namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Passengers")]
    [HutongGames.PlayMaker.Tooltip("Checks distance between user vehicle and busstop")]
    public class CheckDistanceToBusStop : FsmStateAction
    {
        IPassengersService passengersService;

        public FsmEvent IncorrectEvent;
        public FsmEvent ContinueEvent;

        public FsmFloat MarginRayCast = 2f;
        public FsmFloat MaxDistanceToBusStop = 0.5f;

        Bounds busStopBounds;
        Transform busStopTransform;

        LayerMask layerMask;
        RaycastHit hit;

        public override void Awake()
        {
            // The mask holds only the bit of the "P_UserVehicle" layer, so the raycast ignores
            // every other collider.
            layerMask = 1 << LayerMask.NameToLayer("P_UserVehicle");
            hit = new RaycastHit();
        }

        [Inject]
        public void Construct([InjectOptional] IPassengersService pService)
         {
            passengersService = pService;
        }

        public override void OnEnter()
        {
            if (ObjectUtil.IsNull(passengersService))
                return;
            busStopBounds = passengersService.GetSelectedBusStop().busStopBounds;
            busStopTransform = passengersService.GetSelectedBusStop().busStopCollider;
            CheckDistanceToCurb();
        }

        void CheckDistanceToCurb()
        {
            // The origin is set in the stop's local space, extents.x to the right, one unit up and
            // two units back, then converted to world space.
            Vector3 origin = busStopTransform.TransformPoint(Vector3.right * busStopBounds.extents.x + Vector3.up + Vector3.back * 2f);
            Vector3 direction = busStopTransform.TransformDirection(Vector3.right);

            Ray ray = new Ray(origin, direction);
            // Reversing the direction makes the ray travel toward the stop's local left, back
            // across the stop from its right edge.
            ray.direction = -ray.direction;

            // The ray length is extents.x plus MarginRayCast. For example, extents 3 and the
            // default margin 2 give 5 units.
            if (Physics.Raycast(ray, out hit, busStopBounds.extents.x + MarginRayCast.Value, layerMask))
            {
                // The half-width is subtracted from the hit distance. With extents.x 3, a hit at
                // 3.4 gives 0.4, which is within the default 0.5, so ContinueEvent fires. A hit at
                // 3.8 gives 0.8, so IncorrectEvent fires.
                if(hit.distance - busStopBounds.extents.x <= MaxDistanceToBusStop.Value)
                {
                    if (ContinueEvent != null)
                        Fsm.Event(ContinueEvent);
                    return;
                }
                else
                {
                    if (IncorrectEvent != null)
                        Fsm.Event(IncorrectEvent);
                    return;
                }
            }

            // When nothing is hit within the ray length, the state also continues.
            if(ContinueEvent != null)
                Fsm.Event(ContinueEvent);
        }
    }
}
