using HutongGames.PlayMaker;
using UnityEngine;
using Zenject;

namespace TellaDor.PlayMaker
{
    /// <summary>
    /// Injects the actions of the PlayMaker FSMs of its GameObject (Container.Inject(FSMAction), see
    /// JALTALORBaseFsmStateAction) with the container that injects the GameObject: the project's for the product's
    /// FSM prefab, which ProductFsmFactory instantiates, the scene's for an FSM that a scene holds. The actions are
    /// not components, so Zenject does not reach their [Inject] members by itself.
    /// </summary>
    public class PlayMakerFsmInjector : MonoBehaviour
    {
        [Inject]
        private void InjectActions(DiContainer container)
        {
            foreach (PlayMakerFSM playMakerFsm in GetComponents<PlayMakerFSM>())
            {
                foreach (FsmState state in playMakerFsm.Fsm.States)
                {
                    foreach (FsmStateAction action in state.Actions)
                    {
                        container.Inject(action);
                    }
                }
            }
        }
    }
}
