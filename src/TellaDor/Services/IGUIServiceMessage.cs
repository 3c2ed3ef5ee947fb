namespace TellaDor.Services
{
    /// <summary>
    /// A message that a part of the GUI notifies through IGUIService.NotifyEventMessage; the GUI service
    /// publishes it on its event hub for whoever subscribes to it.
    /// </summary>
    public interface IGUIServiceMessage
    {
    }
}
