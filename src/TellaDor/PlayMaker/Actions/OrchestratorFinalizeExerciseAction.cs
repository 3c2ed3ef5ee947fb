/*
 * Ends an exercise by notifying the server and, in simulation mode, waiting for the PI side to
 * acknowledge and close its session before asking the orchestrator to finalize the scene. OnEnter
 * starts InitGameEnd as a coroutine. Two signal handlers set flags that the coroutine reads, and
 * OnPIFinished stops it and finalizes at once. The action finishes only in the orchestrator's
 * finalize callback, after leftover network message callbacks are cleared.
 */
using Cerberus.Ttc.Ttc4DaConfig;
using CerberusExtensions;
using HutongGames.PlayMaker;
using HutongGames.Utility;
using TellaDor.Configuration;
using TellaDor.Context;
using TellaDor.Lifecycle;
using TellaDor.Services;
using TellaDor.Training;
using TellaDor.Training.Exercise;
using TellaDor.Training.Exercise.BDs;
using TellaDor.VehicleModel;
using System.Collections;
using System.Net.NetworkInformation;
using UnityEngine;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK Orchestrator")]
  public class OrchestratorFinalizeExerciseAction : OrchestratorFsmStateAction
  {
    private readonly string logTag = typeof(OrchestratorFinalizeExerciseAction).ToString();

    [Inject]
    TellaDor.SimulatorModes.ISimulatorModes simulatorMode;

    [Inject]
    INetworkMessageService netMessageService;

    private bool ackReceived;
    private bool piFinished;
    /// <summary>
    /// Each wait step lasts 5 seconds.
    /// </summary>
    private const float WaitDelay= 5f;

    [Inject]
    private readonly PILeavingNetSessionSignal piLeavingSingal;
    [Inject]
    private readonly PIClosedNetSessionSignal piClosedClosedSingal;

    private Coroutine gameEndCoroutine;

    public override void OnEnter()
    {
        base.OnEnter();
      try
      {

            gameEndCoroutine = StartCoroutine(InitGameEnd());
        }
      catch (System.Exception e)
      {
        Debug.LogException(e);
        Debug.LogError(logTag + e.Message);
      }
    }

    IEnumerator InitGameEnd()
    {
        // The flags are reset on each entry, so replies from an earlier exercise do not count.
        ackReceived = false;
        piFinished = false;

        // Instructor mode only reports the end of the evaluation and registers no listeners, so
        // ackReceived stays false and finalizing happens after the first wait.
        if (simulatorMode.IsInstructorMode())
        {
            netMessageService.ClientSendMessageToServer(NetMessageType.OnEvaluationFinished);
        }

        if (simulatorMode.IsSimulationMode())
        {
            // Listeners are registered before the finished message is sent, so a fast reply is not
            // lost.
            piLeavingSingal.Listen(OnPIAck);

            piClosedClosedSingal.Listen(OnPIFinished);

            netMessageService.ClientSendMessageToServer(NetMessageType.OnSimFinished);
        }

        yield return new WaitForSeconds(WaitDelay);

        // With no acknowledgement, finalizing happens at 5 s. After an acknowledgement, two more
        // waits run and finalizing happens at 15 s, unless OnPIFinished already stopped the
        // coroutine and finalized.
        if (!ackReceived)
            FinishOrchestrator();
        else
        {
            yield return new WaitForSeconds(WaitDelay);

            yield return new WaitForSeconds(WaitDelay);

            if (!piFinished)
                FinishOrchestrator();
        }
    }

    void OnPIAck()
    {
        ackReceived = true;
    }

    void OnPIFinished()
    {
        piFinished = true;

        // Stopping the coroutine keeps the timeout path from finalizing a second time.
        StopCoroutine(gameEndCoroutine);
        FinishOrchestrator();
    }

    private void FinishOrchestrator()
    {
        orchestrator.InvokeFinalizeInScene(OnOrchestratorFinalized);
    }

    void OnOrchestratorFinalized()
    {
        // Remove callbacks forced by other messages when registered, so they are
        // not mixed with callbacks of next exercise
        netMessageService.UnregisterRemainingMessages();

        Finish();
    }

      public override void OnExit()
      {
          base.OnExit();

          // This uses the same mode check as registration, so only listeners that were added are
          // removed.
          if (simulatorMode.IsSimulationMode())
          {
              piLeavingSingal.Unlisten(OnPIAck);

              piClosedClosedSingal.Unlisten(OnPIFinished);
          }
      }
    }
}
