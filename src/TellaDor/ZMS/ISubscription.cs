namespace TellaDor.ZMS
{
	/// <summary>
	/// Subscription to the messages of a type: gives the action to call with each one.
	/// </summary>
	/// <typeparam name="TMessageType"></typeparam>
	public interface ISubscription<TMessageType>
	{
		System.Action<TMessageType> CreateAction();
	}
}
