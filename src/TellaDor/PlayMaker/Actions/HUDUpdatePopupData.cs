/*
 * Builds popup data for an update notice and stores it in an FSM object variable. The current
 * version comes from the bundle service: it is read at once if the service is ready, otherwise it
 * is taken from a one-shot result event. The latest version is read from a user-level environment
 * variable each time the state is entered. Matching versions produce the contents-updated text,
 * and different versions produce the version-update text.
 */
using System;
using HutongGames.PlayMaker;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using Zenject;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Color)]
    [Tooltip("Send update information to a variable")]
    public class HUDUpdatePopupData : FsmStateAction
    {
        public FsmObject PopupDataContainer;

        [Inject]
        private ILocalizationService _localization;

        [Inject]
        private IBundleService bundleservice;

        /// <summary>
        /// Stays empty until the bundle service answers, so entering the state before then compares
        /// an empty string.
        /// </summary>
        private string currentVersion = string.Empty;

        [Inject]
        protected void Initialize()
        {
            if (bundleservice.IsServiceReady)
            {
                currentVersion = bundleservice.ReadLatestVersion();
                return;
            }

            // The handler unsubscribes itself, so only the first result is kept.
            bundleservice.OnBundleVersionResult += HandleLabelversion;
        }

        public override void OnEnter()
        {
            string latestVersion = string.Empty;
            try
            {
                // Returns null when the variable is not set; null never equals currentVersion, so
                // the version-update text is shown.
                latestVersion = Environment.GetEnvironmentVariable("latestVersion", EnvironmentVariableTarget.User);
            }
            catch
            {
                // After a failure, latestVersion keeps its empty value.
                Debug.Log("Error: Environment.GetEnvironmentVariable(latestVersion, EnvironmentVariableTarget.User);");
            }

            PopUpData popupData = ScriptableObject.CreateInstance<PopUpData>();
            if (currentVersion.Equals(latestVersion))
            {
                popupData.title = _localization.Get("update_contents_popup_title");
                popupData.message = _localization.Get("update_contents_popup_description");
            }
            else
            {
                popupData.title = _localization.Get("update_popup_title");
                // Example: current "1.2" and latest "1.3" give description 1, " 1.2 ", description
                // 2, " 1.3", then description 3 with no space before it.
                popupData.message = _localization.Get("update_popup_description_1") + " " + currentVersion + " " +
                                    _localization.Get("update_popup_description_2") + " " + latestVersion +
                                    _localization.Get("update_popup_description_3");
            }

            PopupDataContainer.Value = popupData;
            Finish();
        }

        private void HandleLabelversion(string result)
        {
            currentVersion = result;
            bundleservice.OnBundleVersionResult -= HandleLabelversion;
        }
    }
}
