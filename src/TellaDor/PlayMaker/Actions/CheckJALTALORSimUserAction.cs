/*
 * Runs once on entering the state. When the operating-system user name, lower-cased, equals a
 * fixed account name, it stores a pop-up error in ErrorMessage and fires InvalidWindowsUserName.
 * In every case the action then finishes.
 */
using System;
using HutongGames.PlayMaker;
using TellaDor.HUD;
using UnityEngine;

namespace TellaDor.PlayMaker.Actions {
    [ActionCategory("JALTALOR SimFleet")]
    public class CheckJALTALORSimUserAction : FsmStateAction {

        public FsmEvent InvalidWindowsUserName;

        public FsmObject ErrorMessage;

        public override void OnEnter() {
            base.OnEnter();
            if (Environment.UserName.ToLower() == "smksim") {
                var popUpErrorData = ScriptableObject.CreateInstance<PopUpData>();
                popUpErrorData.title = "ERROR [8.25]";
                popUpErrorData.message = "Texercise_aux_17_9";
                ErrorMessage.Value = popUpErrorData;
                Fsm.Event(InvalidWindowsUserName);
            }
            Finish();
        }
    }
}
