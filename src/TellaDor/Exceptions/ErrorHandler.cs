/*
 * Turns a group and code pair into an error popup and a log entry. RaiseError resolves the
 * descriptor through the ErrorResolver and builds a PopUpData whose button count depends on the
 * interrupt flag. It hands that data to the simulator FSM through its gLoginError variable, fires
 * gOnError, and then sends a log tagged with the group name. The FSM is created lazily on the
 * first call and reused afterwards.
 */
using HutongGames.PlayMaker;
using TellaDor.HUD;
using TellaDor.Services;
using System;
using UnityEngine;

namespace TellaDor.Exceptions
{
    public class ErrorHandler : IErrorHandler
    {
        private readonly ProductFsmFactory fsmFactory;
        private readonly ErrorResolver errorResolver;
        private readonly ILocalizationService localization;
        private readonly IContextService context;
        private PlayMakerFSM fsm;

        public ErrorHandler(ProductFsmFactory factory, ErrorResolver errorResolver, ILocalizationService loc, IContextService context)
        {
            fsmFactory = factory;
            this.errorResolver = errorResolver;
            localization = loc;
            this.context = context;
        }

        public void RaiseError(int errGroup, int errCode, string exceptionMessage)
        {
            if (fsm == null)
            {
                fsm = fsmFactory.CreateSimulatorFsm().GetComponent<PlayMakerFSM>();
            }

            ErrorDescriptor errDescriptor = errorResolver.GetErrorDescriptor(errGroup, errCode, exceptionMessage);
            PopUpData data = ScriptableObject.CreateInstance<PopUpData>();
            // An interrupting error gets 0 buttons and any other error gets 1.
            data.buttons = errDescriptor.MustInterrupExecution ? 0 : 1;
            // Example: for group 20 and code 1, the text is the localized error_code string, then
            // [20.1], then the descriptor's message and its technical message on separate lines.
            data.message = string.Format("{0} [{1}.{2}] \n {3} \n {4}", localization.Get("error_code"), errGroup, errCode, errDescriptor.ErrorMessage, errDescriptor.TechMessage);
            data.title = "Error";

            //Dont call the Fsm if it is already showing the error
            if (fsm.ActiveStateName.Equals("Error"))
            {
                // Returning here also skips the log call below, so an error raised while the Error
                // state is active is neither shown nor logged.
                return;
            }
            // The popup data is stored before gOnError is sent. If the FSM has no gLoginError
            // variable, the data is not passed on, but the event is still sent.
            FsmObject uiDataValue = fsm.FsmVariables.GetFsmObject("gLoginError");
            if (uiDataValue != null)
            {
                uiDataValue.Value = data;
            }
            fsm.SendEvent("gOnError");

            // The integer group is cast to GROUP_TAGS, and the enum's name becomes the log tag.
            GROUP_TAGS tag = (GROUP_TAGS)errGroup;
            // Without simulator info in the context, both the HWID and the serial number are sent
            // as empty strings.
            string hwid = context.CurrentSimulatorInfo != null ? context.CurrentSimulatorInfo.HWID : string.Empty;
            SMKCOM.LOG.sendLog(context.CurrentSimulatorInfo != null ? context.CurrentSimulatorInfo.SerialNumber : string.Empty, hwid, "Exception", data.message, string.Format("{0:yyyyMMddhhmmss}", DateTime.Now), tag.ToString(), true);
        }
    }
}
