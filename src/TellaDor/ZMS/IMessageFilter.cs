namespace TellaDor.ZMS
{
	/// <summary>
	/// Filter applied to an incoming message before its subscriber gets it.
	/// </summary>
	/// <typeparam name="TMessageType"></typeparam>
	public interface IMessageFilter<TMessageType>
	{
		void ApplyFilter(ref TMessageType message);
	}
}
