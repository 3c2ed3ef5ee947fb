/*
 * Supplies PlayMaker actions that set a passenger animator parameter, either as a bool or as a
 * float. The base class resolves the PassengerAnimationController when the state is entered and
 * calls SetParameter once. It then finishes, unless everyFrame is set, in which case OnUpdate
 * keeps applying the value each frame. Subclasses only supply the call that writes their value
 * type.
 */
using HutongGames.PlayMaker;

namespace TellaDor.Services.Passengers.FSM
{
    public abstract class SetPassengerAnimatorBase : FsmStateAction
    {
        [RequiredField]
        [ObjectType(typeof(PassengerAnimationController))]
        public FsmObject animatorController;


        [RequiredField]
        [UIHint(UIHint.AnimatorParameter)]
        [ObjectType(typeof(PassengerAnimationController.PassengerParameter))]
        [Tooltip("The animator parameter")]
        public FsmEnum parameter;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        /// <summary>
        /// Resolved in OnEnter and reused by OnUpdate, so OnUpdate relies on OnEnter having set it.
        /// </summary>
        protected PassengerAnimationController controller;


        public override void Reset()
        {
            everyFrame = false;
            animatorController = null;
            parameter = PassengerAnimationController.PassengerParameter.AscendingStairs;
        }

        public override void OnEnter()
        {
            // Both guards end the action without setting anything, so a missing controller leaves
            // the animator as it was.
            if (animatorController == null)
            {
                Finish();
                return;
            }

            controller = animatorController.Value as PassengerAnimationController;
            if (controller == null)
            {
                Finish();
                return;
            }

            SetParameter();

            // The action only stays active, with OnUpdate running, when everyFrame is true.
            if (!everyFrame)
                Finish();

        }

        public override void OnUpdate()
        {
            SetParameter();
        }

        protected abstract void SetParameter();
    }


    public class SetPassengerAnimatorBool : SetPassengerAnimatorBase
    {

        [Tooltip("The Bool value to assign to the animator parameter")]
        public FsmBool value;

        public override void Reset()
        {
            base.Reset();
            value = null;
        }

        protected override void SetParameter()
        {
            // Converts the FsmEnum back to the controller's parameter enum before the bool is
            // written.
            var parameter = (PassengerAnimationController.PassengerParameter)this.parameter.Value;
            controller.SetBool(parameter,value.Value);
        }
    }

    public class SetPassengerAnimatorFloat : SetPassengerAnimatorBase
    {

        [Tooltip("The float value to assign to the animator parameter")]
        public FsmFloat value;

        public override void Reset()
        {
            base.Reset();
            value = null;
        }

        protected override void SetParameter()
        {
            // The same conversion as in the bool version, but the value is written with SetFloat.
            var parameter = (PassengerAnimationController.PassengerParameter)this.parameter.Value;
            controller.SetFloat(parameter,value.Value);
        }
    }
}
