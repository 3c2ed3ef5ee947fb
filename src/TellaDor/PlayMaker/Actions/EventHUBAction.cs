/*
 * Publishes the object held in the message variable to the injected event hub, cast to
 * ScriptableObject, each time the owning state is entered; any other object type makes the cast
 * throw.
 */
using TellaDor.ZMS;
using UnityEngine;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [HutongGames.PlayMaker.ActionCategory("SMK Event HUB")]
    public class EventHUBAction : HutongGames.PlayMaker.FsmStateAction
    {
        [Inject]
        private IEventHUB eventHUB;

        public HutongGames.PlayMaker.FsmObject message;

        public override void OnEnter()
        {
            base.OnEnter();
            eventHUB.Publish((ScriptableObject)message.Value);
        }
    }
}
