/*
 * Starts the orchestrator's load and, when it reports completion, fires StartExerciseEvent and
 * finishes. The handler is subscribed before Init, so a completion raised during Init is caught.
 * An exception from subscribing or from Init is logged, and the action then stays unfinished.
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
using TellaDor.Exercise;
using System;
using UnityEngine;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK Orchestrator")]
    public class OrchestratorLoadExerciseAction : OrchestratorFsmStateAction
  {
    private readonly string logTag = typeof(OrchestratorLoadExerciseAction).ToString();
    public FsmEvent StartExerciseEvent;

    public override void OnEnter()
    {
        base.OnEnter();
      try
      {
        orchestrator.OnLoadComplete += HandleOnLoadComplete;

        orchestrator.Init();
      }
      catch (System.Exception e)
      {
        Debug.LogException(e);
        Debug.LogError(logTag + e.Message);
      }

    }

    private void HandleOnLoadComplete()
    {
      // The handler removes itself, so one load fires the event once.
      orchestrator.OnLoadComplete -= HandleOnLoadComplete;
      Fsm.Event(StartExerciseEvent);
      Finish();
    }
  }
}
