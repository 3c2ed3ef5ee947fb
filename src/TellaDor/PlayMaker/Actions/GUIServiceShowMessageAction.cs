/*
 * Shows a localized interlude message on the HUD from the given key, then finishes at once without
 * waiting for the message to go away.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using TellaDor.HUD;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("JALTALOR GUIService")]
    public class GUIServiceShowMessageAction : GUIFsmStateAction
    {
        public string messageLocKey;

        public override void OnEnter()
        {
            base.OnEnter();
            IHUDMessage message = new InterludeMessageData(messageLocKey);
            this.guiService.ShowMessage(message);
            Finish();
        }
    }
}
