/*
 * ScriptableObject asset with no behavior that only holds an IOrchestrator reference.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services;

public class SceneOrchestratorScreenData : ScriptableObject
{
    public IOrchestrator SceneOrchestrator;
}
