using TellaDor.Services.Network.Messages;

namespace TellaDor.Services.Infraction
{
    /// <summary>
    /// The infractions at the instructor post: it detects none itself, it counts and notifies the infractions that
    /// the simulator relays over the network.
    /// </summary>
    public class PIInfractionService : InfractionService
    {
        private NetworkMessageID _infractionMessageId;

        public override string ServiceName { get { return "PIInfractionService"; } }

        public override void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // ResetCounts runs before the network check, so it also runs when the service fails
            // and never becomes ready.
            ResetCounts();

            if (ObjectUtil.IsNull(_netMessageService))
            {
                // Returning before SetReady leaves the service not ready; FinalizeInScene then
                // skips the unregistration because the id is null.
                Fail("No network message service to receive the infractions");
                return;
            }

            // The id is kept only to unregister this handler in FinalizeInScene.
            _infractionMessageId = _netMessageService.RegisterClientMessageHandler<InfractionNetMessage>(NetMessageType.INFRACTION, OnInfractionMessage);
            SetReady();
        }

        public override void FinalizeInScene()
        {
            if (ObjectUtil.IsNotNull(_netMessageService) && ObjectUtil.IsNotNull(_infractionMessageId))
            {
                _netMessageService.UnRegisterClientMessageHandler(_infractionMessageId);
            }
            // Cleared so that a second FinalizeInScene doesn't unregister the handler again.
            _infractionMessageId = null;

            IsServiceReady = false;
        }

        private void OnInfractionMessage(BaseNetMessage message)
        {
            InfractionNetMessage infractionMessage = message as InfractionNetMessage;
            // A message of another type gives null here and is ignored.
            if (ObjectUtil.IsNull(infractionMessage))
            {
                return;
            }

            Register(new InfractionEventData
            {
                Id = (InfractionId)infractionMessage.Data.infractionId,
                Category = (Category)infractionMessage.Data.categoryId,
                LocutionKey = infractionMessage.Data.locution
            });
        }
    }
}
