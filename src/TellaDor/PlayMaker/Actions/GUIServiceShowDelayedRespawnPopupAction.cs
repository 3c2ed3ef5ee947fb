/*
 * After a real-time delay, shows a popup that closes every other popup, and while its state is
 * active forwards the vehicle service's spawn-completed notification as an FSM event. OnEnter
 * disables the rear-view input map, subscribes to the spawn event and starts the delay coroutine.
 * OnExit removes the subscription and re-enables the map, so the two methods must stay paired. Any
 * button on the popup closes it and finishes the action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Zenject;

using Debug = UnityEngine.Debug;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("JALTALOR GUIService")]
    [Obsolete("Hay que darle una vuelta. No spawnea. Refactor jdoe")]
    public class GUIServiceShowDelayedRespawnPopupAction : GUIFsmStateAction
    {
        /// <summary>
        /// Seconds to wait before the popup appears, read once on entry.
        /// </summary>
        public FsmFloat delayedTime;

        public string popupPrefabNameID = "DefaultBlockPopupPrefab";
        public string titleLocKey;
        public string descriptionLocKey;

        public bool showAcceptButton;

        [Tooltip("Close at the time of the variable.")]
        public FsmFloat closeAtVar;

        [Inject]
        private ISpawnPointService _spawnPointService;

        [Inject]
        private IVehicleService _vehicleService;

        [Inject]
        private IInputMapService _inputMapService;

        [UIHint(UIHint.FsmEvent)]
        public FsmEvent spawnCompletedEvent;


        #region public methods

        public override void OnEnter()
        {
            base.OnEnter();
            
            _inputMapService.SetMapEnabled("Rearviews", false);
            
            PopUpData popupData = ScriptableObject.CreateInstance<PopUpData>();
            popupData.title = titleLocKey;
            popupData.message = descriptionLocKey;
            popupData.closeAt = closeAtVar.Value;
            // Only an accept button can be requested here; the cancel value of 2 is never added.
            popupData.buttons = (showAcceptButton ? 1 : 0);
            _vehicleService.OnCompletedSpawn += HandleOnCompletedSpawn;
            // The delay uses WaitForSecondsRealtime, so it keeps running even when the time scale
            // is zero.
            StartCoroutine(Show(delayedTime.Value, popupData));
        }

        public override void OnExit()
        {

            // Without this removal the handler would keep sending events into this FSM after the
            // state has been left.
            _vehicleService.OnCompletedSpawn -= HandleOnCompletedSpawn;
            _inputMapService.SetMapEnabled("Rearviews", true);
        }

        #endregion




        IEnumerator Show(float value, PopUpData popupData)
        {
            yield return new WaitForSecondsRealtime(value);
            guiService.ShowPopup(popupData, popupPrefabNameID, CloseFunction, POPUP_CLOSE_MODE.ALL);
        }

        #region protected methods

        private void HandleOnCompletedSpawn()
        {
            Fsm.Event(spawnCompletedEvent);        
        }

        protected bool CloseFunction(string val)
        {
            // The button value is ignored; every choice closes the last popup and finishes the
            // action.
            guiService.CloseLastPopup();
            Finish();

            return false;
        }

        #endregion
    }
}
