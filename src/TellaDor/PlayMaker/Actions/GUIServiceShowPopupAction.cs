/*
 * Shows a popup whose data comes from an FSM object variable, or from fresh empty data when that
 * variable holds nothing, and turns the button result into FSM events. OnEnter sets the button
 * mask and picks the show overload depending on whether a prefab name is given. CloseFunction is
 * passed to the GUI service as the callback.
 */
using HutongGames.PlayMaker;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using Zenject;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions {
    [ActionCategory("JALTALOR GUIService")]
    public class GUIServiceShowPopupAction : GUIFsmStateAction {
        public string popupPrefabNameID = null;
        public POPUP_CLOSE_MODE closeMode = POPUP_CLOSE_MODE.PREVIOUS_POPUPS;

        [UIHint(UIHint.FsmEvent)]
        public FsmEvent acceptEvent;

        [UIHint(UIHint.FsmEvent)]
        public FsmEvent cancelEvent;

        public bool showAcceptButton;
        public bool showCancelButton;

        public bool closeOnClick;

        [Tooltip("Variable with the result to view in the popup")]
        public FsmVar popupData;


        public override void OnEnter() {
            base.OnEnter();

            // Looks the variable up by the name stored in popupData, so renaming the FSM variable
            // without updating this field breaks the lookup.
            var current = Fsm.Variables.GetFsmObject(popupData.variableName).Value;

            PopUpData temp = (current != null) ? (PopUpData)current : ScriptableObject.CreateInstance<PopUpData>();

            if (temp != null) {
                // Overwrites the buttons on the shared data object, so the data stored in the
                // variable changes too; accept adds 1 and cancel adds 2.
                temp.buttons = (showAcceptButton ? 1 : 0) + (showCancelButton == true ? 2 : 0);

                // With no prefab name, the GUI service chooses the prefab itself.
                if (string.IsNullOrEmpty(popupPrefabNameID)) {
                    guiService.ShowPopup(temp, CloseFunction, closeMode);
                } 
                else {
                    guiService.ShowPopup(temp, popupPrefabNameID, CloseFunction, closeMode);
                }
            }
        }

        bool CloseFunction(string val) {
            // Only unrecognised values finish the action; accept and cancel send their events and
            // do not call Finish.
            switch (val) {
                case "ACCEPT":
                    Fsm.Event(acceptEvent);
                    break;
                case "CANCEL":
                    Fsm.Event(cancelEvent);
                    break;
                default:
                    Finish();
                    break;
            }
            
            // Applies after every result, including unrecognised ones.
            if(closeOnClick)
            {
                guiService.CloseLastPopup();
            }
            
            return false;
        }
    }
}
