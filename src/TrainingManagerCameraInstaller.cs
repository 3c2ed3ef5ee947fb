/*
 * Binds a camera service only in training-manager mode, together with a logic camera factory that
 * alone receives the template object.
 */
using TellaDor.Services;
using UnityEngine;

using Zenject;

/// <summary>
/// Instantiates the camera service for the TrainingManager
/// </summary>
public class TrainingManagerCameraInstaller : JALTALORMonoInstaller
{
    public GameObject LogicCameraTemplate;

    public override void InstallBindings()
    {
        if (!SimMode.IsTrainingManagerMode())
            return;       

        Container.BindIFactory<LogicCameraSetting, CamParams, ILogicCamera>().FromFactory<LogicCameraFactory>();
        Container.BindInstance(LogicCameraTemplate).WhenInjectedInto<IFactory<LogicCameraSetting, CamParams, ILogicCamera>>();
        
        // All four contracts share one AsSingle statement, so they resolve to the same
        // TrainingManagerEditorCameraService instance.
        Container.Bind(typeof(TrainingManagerEditorCameraService), typeof(IAWSCameraService), typeof(ISceneService), typeof(System.IDisposable)).To<TrainingManagerEditorCameraService>().AsSingle();
    }

}
