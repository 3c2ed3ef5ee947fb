/*
 * Opens a popup that has only a title (by default the waiting-for-response key), closes all other
 * popups, and finishes immediately. No close callback is passed, so the popup stays open until
 * other code closes it.
 */
using HutongGames.PlayMaker;
using TellaDor.HUD;
using UnityEngine;


namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("JALTALOR GUIService")]
    public class GUIServiceShowProgressPopupAction : GUIFsmStateAction
    {
        public string popupPrefabNameID = "InterludePopupPrefab";
        public string titleLocKey = "ws_generic_waitingforresponse";

        public override void OnEnter()
        {
            base.OnEnter();
            PopUpData popupData = ScriptableObject.CreateInstance<PopUpData>();
            popupData.title = titleLocKey;
            guiService.ShowPopup(popupData, popupPrefabNameID, TellaDor.Services.POPUP_CLOSE_MODE.ALL);

            Finish();
        }

    }
}
