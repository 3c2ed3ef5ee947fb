/*
 * On entering its state, writes a user environment flag. When the configuration reports another
 * simulator instance, it builds popup data for either a duplicate simulator process or external
 * executables and sends an error or warning event. The data goes into the FSM object variables
 * named by SimulatorExecData or ExternalExecData, so a later state can show it. The action
 * finishes in every path.
 */
using HutongGames.PlayMaker;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using Zenject;
using System;
using System.Collections;
using System.Diagnostics;
using TellaDor.Configuration;
using Debug = UnityEngine.Debug;

namespace TellaDor.PlayMaker.Actions {

    [ActionCategory("JALTALOR GUIService")]
    public class InstanceControllerAction : GUIFsmStateAction {
        [Inject] private ILocalizationService _localization;

        [Inject] private IConfiguration _configuration;

        public FsmObject SimulatorExecData;

        public FsmObject ExternalExecData;

        [UIHint(UIHint.FsmEvent)]
        public FsmEvent eventError;

        [UIHint(UIHint.FsmEvent)]
        public FsmEvent eventWarn;

        public override void OnEnter() {
            base.OnEnter();

            ConfigureUserInstallation();

            // comprobar
            if (_configuration.IsOtherSimulatorInstanceRunning) {
                ShowPopups();
            }
            else {
                Finish();
            }
        }

        private void ConfigureUserInstallation() {
            // Written at user scope on every entry, whether or not a popup follows.
            Environment.SetEnvironmentVariable("InstallButtonImplemented", bool.TrueString,
                EnvironmentVariableTarget.User);
        }

        private void ShowPopups() {
            // The count includes this process, so a count above one means another copy with the
            // same product name is running.
            if (Process.GetProcessesByName(Application.productName).Length > 1) {
                Debug.LogError(logTag + " " + Application.productName + " is already running in the computer");
                PopUpData data = ScriptableObject.CreateInstance<PopUpData>();
                data.title = _localization.Get("hud_not_available_title") + ": 8.24";
                data.message = _localization.Get("Texercise_aux_17_4");
                // Writes to the FSM variable whose name is bound to SimulatorExecData, for the
                // error state to read.
                Fsm.Variables.GetFsmObject(SimulatorExecData.Name).Value = data;
                Fsm.Event(eventError);
            }
            else {
                // Si hay mas aplicaciones
                ArrayList processes = new ArrayList();
                // Every name in EXECUTABLE_NAMES is added without looking at running processes, so
                // the warning is raised whenever that array is non-empty.
                foreach (var process in ConfigurationExternalExecutables.EXECUTABLE_NAMES) {
                    processes.Add(process);
                }

                if (processes.Count > 0) {
                    Debug.LogError(logTag + " There incompatible processes running on the computer: " +
                                   string.Join(",", (string[]) processes.ToArray(Type.GetType("System.String"))));
                    PopUpData data = ScriptableObject.CreateInstance<PopUpData>();
                    data.title = _localization.Get("hud_not_available_title") + ": 8.24";
                    data.message = _localization.Get("sms_project_multiple_instances") + " " + string.Join(",",
                        (string[]) processes.ToArray(Type.GetType("System.String")));
                    Fsm.Variables.GetFsmObject(ExternalExecData.Name).Value = data;
                    // The duplicate-process case takes priority; the warning is only considered
                    // when no second simulator process is found.
                    Fsm.Event(eventWarn);
                }
            }


            // Called after the event in both branches, and also when neither branch raises one.
            Finish();
        }
    }
}
