/*
 * Stores the pressed state of one input action, taken from the input service's GetButton, in the
 * status bool. The action is chosen by the input int, which is edited through a Rewired action id
 * picker. OnEnter samples once and finishes unless everyFrame is set.
 */
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
using Rewired;
using TellaDor;
using TellaDor.Log;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Gets the security belt status of the User Vehicle and store it in a Bool Variable")]
    public class GetInputStatus : FsmStateAction
    {

        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmBool status;
        [ActionIdProperty(typeof(RewiredActions))]
        public FsmInt input;
        IInputService inputService;
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IInputService inputService)
        {
            this.inputService = inputService;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            DoGetInput();

            if (!everyFrame)
            {
                Finish();
            }

        }

        public override void OnUpdate()
        {
            DoGetInput();

        }

        public void DoGetInput()
        {
            // Nothing is written until the input service exists and reports ready, so status keeps
            // its earlier value.
            if (ObjectUtil.IsNotNull(inputService) && inputService.IsServiceReady)
            {
                status.Value = inputService.GetButton(input.Value);
            }
        }
    }

}
