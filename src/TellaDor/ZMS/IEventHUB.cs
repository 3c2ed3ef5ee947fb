namespace TellaDor.ZMS
{
	/// <summary>
	/// Hub that delivers published messages to the subscribers of their type
	/// </summary>
	public interface IEventHUB
	{
		void Publish<TMessageType>(TMessageType message);

		Subscription<TMessageType> Subscribe<TMessageType>(System.Action<TMessageType> action);

		void UnSubscribe<TMessageType>(Subscription<TMessageType> subscription);
	}
}
