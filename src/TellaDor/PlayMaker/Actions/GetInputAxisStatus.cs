/*
 * Reads an analog axis from the input service and stores it in the status float. The action id
 * comes from the input int, whose editor picker lists Rewired action ids. OnEnter reads once and
 * finishes unless everyFrame keeps OnUpdate reading each frame.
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
    [Tooltip("Gets axis value from input")]
    public class GetInputAxisStatus : FsmStateAction
    {

        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmFloat status;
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
            if (ObjectUtil.IsNotNull(inputService) && inputService.IsServiceReady)
            {
                // GetAxis takes the current int value, so changing the bound variable at runtime
                // changes which axis is read. While the service is missing or not ready, status is
                // left as it was.
                status.Value = inputService.GetAxis(input.Value);
            }
        }
    }

}
