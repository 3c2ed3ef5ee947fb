using MojoSharp.Context;
using MojoSharp.SmartObjects;
using TellaDor.Services.TrainingManager;
using System;
using System.Collections.Generic;
using TrainingManager;
using Traffic;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Also acts as the exercise step manager through ITrainingManagerStepManager.
    /// </summary>
    public interface ITrainingManagerSceneService : ISceneService, ITrainingManagerStepManager
    {
        //
        // Public events
        //
        /// <summary>
        /// subscribe for this event for finalization of the exercise
        /// </summary>
        event System.Action OnExerciseEnded;

        /// <summary>
        /// Access point for SmartUserVehicle.
        /// </summary>
        SmartUserVehicle SmartUserVehicle { get; }

        /// <summary>
        /// Access point for SmartExercise
        /// </summary>
        SmartExercise SmartExercise { get; }

        /// <summary>
        /// Includes all TrainingManagerScenePrefabs that can be called from services or models.
        /// </summary>
        TrainingManagerScenePrefabs Prefabs { get; }

        /// <summary>
        /// Ends any running exercise.
        /// </summary>
        void EndExercise();
        /// <summary>
        /// Separate from EndExercise, which only ends the running exercise.
        /// </summary>
        void Reboot();

        void AddSmartObject(SmartObject smartGo);
        void DeclareObjective(TMGoal goal);
        Objective GetObjective(TMGoal goal);
        string GetExerciseFolder();
        /// <summary>
        /// Root folders for video, GIF and audio media, alongside GetExerciseFolder.
        /// </summary>
        string VideoPathRoot();
        string GifPathRoot();
        string AudioPathRoot();
        void PlayAudioClip(string id);
        /// <summary>
        /// Clips are addressed by id: this binds one to a path, and PlayAudioClip plays it by that
        /// id.
        /// </summary>
        void LoadAudioClip(string id, string path);
        void StopAudioClip();
        void SetReportVariable(string key, string value);
        string GetReportVariable(string key);
        /// <summary>
        /// Report variables are string pairs keyed by name, so each key holds one value.
        /// </summary>
        Dictionary<string, string> GetReportVariables();
        void RemoveReportVariable(string key);
    }
}
