/*
 * A PlayMaker action that picks a Place for a passenger state machine. On entering its state it
 * reads the origin component's world position and asks the PlaceManager for either the better or
 * the closest place, as chosen by the hidden option field. It then stores the place, its pose,
 * position and rotation in FSM variables and finishes in the same frame.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using Object = System.Object;

namespace TellaDor.Services.Passengers.FSM
{
    [ActionCategory("Passenger")]
    public class GetPlace : FsmStateAction
    {

        /// <summary>
        /// Hidden selector: 0 asks for the better place and 1 for the closest one. Any other value
        /// makes DoGetPlace throw.
        /// </summary>
        [HideInInspector]
        public int option;


        [ObjectType(typeof(Component))]
        [RequiredField]
        public FsmObject origin;

        [ObjectType(typeof(PlaceManager))]
        [RequiredField]
        public FsmObject placeManager;

        [ActionSection("Store")]
        
        [ObjectType(typeof(Place))]
        [RequiredField]
        public FsmObject place;

        [ObjectType(typeof(Pose))]
        public FsmEnum pose;

        public FsmVector3 targetPosition;

        public FsmQuaternion targetRotation;


        public override void OnEnter()
        {
            var place = DoGetPlace();

            this.place.Value = place;
            pose.Value = place.Pose;
            targetPosition.Value = place.transform.position;
            targetRotation.Value = place.transform.rotation;

            Finish();

        }

        private Place DoGetPlace()
        {
            var manager = placeManager.Value as PlaceManager;

            // Only the origin's world position is used; its rotation has no effect on the choice.
            Vector3 origin = ((Component)this.origin.Value).transform.position;

            switch (option)
            {
                case 0:
                    Debug.Log("Get better place ...");
                    return manager.GetBetterPlace(origin);
                case 1:
                    Debug.Log("Get closest place ...");
                    return manager.GetClosestPlace(origin);
                default:
                    throw new ArgumentOutOfRangeException(nameof(option), "Option not valid");
            }
        }
    }
}
