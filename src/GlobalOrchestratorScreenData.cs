/*
 * ScriptableObject asset with no behavior that only holds a GlobalOrchestratorFromList reference.
 */
using TellaDor.Services;
using UnityEngine;
using Zenject;

public class GlobalOrchestratorScreenData : ScriptableObject
{
    public GlobalOrchestratorFromList GlobalOrchestrator;
}
