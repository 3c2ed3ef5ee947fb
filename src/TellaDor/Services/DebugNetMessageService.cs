/*
 * Lets a keyboard or controller button toggle a debug display of the network message handlers. It
 * finds the NetworkMessageService on the same GameObject and formats each server delegate or
 * client handler as a boxed GUILayout label.
 */
using UnityEngine;
using TellaDor.Services.Network.Messages;
using UnityEngine.Networking;
using Zenject;
using TellaDor.Services.Input;

namespace TellaDor.Services
{
    public class DebugNetMessageService : MonoBehaviour
    {
        [Inject]
        private IInputService inputService;

        NetworkMessageService messageService;
        Vector2 serverPosition;
        Vector2 clientPosition;

        bool shouldShow;

        /// <summary>
        /// Runs after injection. If the input service is not ready yet, the button subscription
        /// waits for its OnServiceReady event.
        /// </summary>
        [Inject]
        void Init()
        {
            messageService = GetComponent<NetworkMessageService>();

            if (!inputService.IsServiceReady)
            {
                inputService.OnServiceReady += Subscribe;
            }
            else
            {
                Subscribe(null);
            }
        }

        /// <summary>
        /// A direct call passes null. A non-null service means the call came from the ready event,
        /// so the method unhooks itself so that a later ready event cannot subscribe the button
        /// twice.
        /// </summary>
        private void Subscribe(IService service)
        {
            if (ObjectUtil.IsNotNull(service))
            {
                inputService.OnServiceReady -= Subscribe;
            }

            inputService.SubscribeButtonPressed(ShouldShow, InputEventDescriptor.SHOW_DEBUG_NET_SERVICE);
        }

        private void ShouldShow(InputEventData inputEventData)
        {
            // Each press flips the flag, so the first press shows the display and the second hides
            // it.
            shouldShow = !shouldShow;
        }

        void PrintServerDelegate(NetworkMessageDelegate serverHandler, NetMessageType type)
        {
            GUILayout.Label("["+ type + "] "+  serverHandler.Method.Name, GUI.skin.box);
        }

        void PrintHandler(RegisteredHandler handler, NetMessageType type)
        {
            // For example, this produces "[ERROR] <id>. NetOnError".
            GUILayout.Label("[" + type + "] " + handler.MessageId + ". " + handler.Callback.Method.Name , GUI.skin.box);
        }
    }
}
