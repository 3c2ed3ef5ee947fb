/*
 * An installer whose InstallBindings adds nothing, so including it in a context changes no
 * resolution.
 */
using Zenject;
using TellaDor;
using UnityEngine;


public class TestExerciseConfigurationDecoratorInstaller : MonoInstaller
{
    IExerciseConfiguration exerciseConf;

    [SerializeField]
    ExerciseTemplate template;

    public override void InstallBindings()
    {
        
    }
}
