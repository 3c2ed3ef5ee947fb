/*
 * Spawns the physics counterparts of an exercise's assets when the training step is set up in the
 * scene. Each asset's prefab name is mapped to an AGX prefab name through a fixed table and
 * created as a dynamic object at the asset's position, with its Euler angles turned into a
 * rotation.
 */
using System.Collections.Generic;
using TellaDor;
using TellaDor.DynamicObject.Services;
using TrainingManager;
using UnityEngine;
using Zenject;

public class LogSimAssetTMStep : BaseTrainingManagerStep
{
    /// <summary>
    /// Optional injection: without the service no asset is created.
    /// </summary>
    [InjectOptional]
    readonly Tellador.DynamicObject.Services.ISceneObjectsService sceneObjectsService;
    
    readonly Dictionary<string, string> agxGoFromTMGo = new Dictionary<string, string>() {
        { "Cone_PF", "ConeAGX_PF" },
        { "SMB_Exercise_PF_TM", "Post_AGX" }
    };
    
    public override void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        CreateLogSimAssets(exerciseConfiguration);
    }

    void CreateLogSimAssets(IExerciseConfiguration exerciseConfiguration)
    {
        foreach (var logSimAsset in exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.LogSimAssets)
        {
            CreateLogSimAsset(logSimAsset);
        }
    }

    void CreateLogSimAsset(TrainingManager.TMLogSimAsset logSimAsset)
    {
        var pos = logSimAsset.Position;
        var rot = Quaternion.Euler(logSimAsset.Angle);
        // A prefab name missing from the table throws KeyNotFoundException, which stops the
        // remaining assets from being created.
        string agxPrefab = agxGoFromTMGo[logSimAsset.Prefab];

        sceneObjectsService?.CreateDynamicObject(agxPrefab, pos, rot, (logSimAssetCreated) =>
        {
            OnLogSimAssetSpawned(logSimAsset, logSimAssetCreated);
        });
    }

    void OnLogSimAssetSpawned(TrainingManager.TMLogSimAsset logSimAsset, GameObject spawned)
    {
        
    }

    public override void Update()
    {
        
    }

    public override void FinalizeInScene()
    {
        
    }
}
