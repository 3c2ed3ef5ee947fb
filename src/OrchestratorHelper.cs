/*
 * Sequences start-up. A tenth of a second after Start it initialises the global orchestrator; when
 * that completes it initialises the scene orchestrator; once loading is complete it hides all GUI
 * screens. Each handler unsubscribes itself, so each step runs once.
 */
using TellaDor.Services;
using System.Collections;
using UnityEngine;
using Zenject;

public class OrchestratorHelper : MonoBehaviour
{
    [Inject]
    private GlobalOrchestratorFromList globalOrchestrator;

    [Inject]
    private IOrchestrator orchestrator;

    [Inject]
    private IGUIService guiService;

    void Start()
    {
        globalOrchestrator.OnInitializationComplete += OnGlobalOrchestratorCompleted;
        StartCoroutine(Initialize());
    }

    private IEnumerator Initialize()
    {
        yield return new WaitForSeconds(0.1f);
        globalOrchestrator.Initialize();
    }

    private void OnGlobalOrchestratorCompleted()
    {
        globalOrchestrator.OnInitializationComplete -= OnGlobalOrchestratorCompleted;
        orchestrator.OnLoadComplete += OnLoadComplete;
        orchestrator.Init();
    }

    private void OnLoadComplete()
    {
        orchestrator.OnLoadComplete -= OnLoadComplete;
        guiService.HideAllScreens();
    }
}
