/*
 * Wraps the injected orchestrator in a new SceneOrchestratorScreenData and stores it in ScreenData
 * for screens to read, then finishes.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;
using UnityEngine;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Sets Scriptable object containing a reference to the scene Orchestrator
    /// </summary>
    [ActionCategory("SMK Orchestrator")]
    public class OrchestratorToScreenDataAction:OrchestratorFsmStateAction
    {
        private readonly string logTag = typeof(OrchestratorToScreenDataAction).ToString();

        public FsmObject ScreenData;

        public override void OnEnter()
        {
            base.OnEnter();
            try
            {
                var data = ScriptableObject.CreateInstance<SceneOrchestratorScreenData>();
                data.SceneOrchestrator = orchestrator;
                ScreenData.Value = data;
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
                Debug.LogError(logTag + e.Message);
            }

            // Finish runs even when creating or assigning the data threw, so the state moves on
            // with ScreenData left as it was.
            Finish();
        }
    }
}
