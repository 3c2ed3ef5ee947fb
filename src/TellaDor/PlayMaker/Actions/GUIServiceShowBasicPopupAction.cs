/*
 * Shows a popup built from inspector settings when its state is entered, and turns the user's
 * button choice into FSM events. OnEnter fills new popup data and hands CloseFunction to the GUI
 * service as the callback. The callback maps the button to an event, optionally closes the top
 * popup and finishes the action.
 */
using HutongGames.PlayMaker;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using Zenject;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("JALTALOR GUIService")]
    public class GUIServiceShowBasicPopupAction : GUIFsmStateAction
    {
        public string popupPrefabNameID = "DefaultBlockPopupPrefab";
        public string titleLocKey;
        public FsmString descriptionLocKey;

        public bool showAcceptButton;
        public bool showCancelButton;

        [Tooltip("Close at the time of the variable.")]
        public FsmFloat closeAtVar;


        [UIHint(UIHint.FsmEvent)]
        public FsmEvent acceptEvent;

        [UIHint(UIHint.FsmEvent)]
        public FsmEvent cancelEvent;

        /// <summary>
        /// By default, earlier popups are closed when this one opens.
        /// </summary>
        public POPUP_CLOSE_MODE closePreviousPopups = POPUP_CLOSE_MODE.PREVIOUS_POPUPS;

        public bool closeWhenActionFinish = false;

        public override void OnEnter()
        {
            base.OnEnter();
            PopUpData popupData = ScriptableObject.CreateInstance<PopUpData>();
            popupData.title = titleLocKey;
            popupData.message = descriptionLocKey.Value;
            popupData.closeAt = closeAtVar.Value;
            // The buttons value works as a bit mask: accept adds 1 and cancel adds 2, so both give
            // 3 and neither gives 0.
            popupData.buttons = (showAcceptButton ? 1 : 0) + (showCancelButton == true ? 2 : 0);

            guiService.ShowPopup(popupData, popupPrefabNameID, CloseFunction, closePreviousPopups);
        }

        bool CloseFunction(string val)
        {
            // Any other value sends no event but still reaches Finish below.
            switch (val)
            {
                case "ACCEPT":
                    Fsm.Event(acceptEvent);
                    break;
                case "CANCEL":
                    Fsm.Event(cancelEvent);
                    break;
            }
            if (closeWhenActionFinish)
            {
                // Closes whichever popup is last on the GUI service, which is this one only if
                // nothing else opened after it.
                guiService.CloseLastPopup();
            }

            Finish();

            return false;
        }

    }
}
