/*
 * A PlayMaker action that, when its state is entered, reserves the stored place for the passenger
 * if the reserve flag is true, or otherwise releases the passenger's place. It then finishes at
 * once.
 */
using HutongGames.PlayMaker;

namespace TellaDor.Services.Passengers.FSM
{
    [ActionCategory("Passenger")]
    public class ReservePlace : FsmStateAction
    {
        [RequiredField]
        [ObjectType(typeof(Passenger))]
        public FsmObject passenger;

        [RequiredField]
        [ObjectType(typeof(Place))]
        public FsmObject place;


        [UIHint(UIHint.Variable)]
        public FsmBool reserve;
        
        public override void OnEnter()
        {
            Place place = this.place.Value as Place;
            Passenger passenger = this.passenger.Value as Passenger;

            // The place variable is only used when reserving; releasing ignores it.
            if (reserve.Value)
                passenger.ReservePlace(place);
            else
                passenger.ReleasePlace();

            Finish();

        }
    }
}
