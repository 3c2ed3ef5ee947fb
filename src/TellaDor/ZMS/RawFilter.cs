namespace TellaDor.ZMS
{
	/// <summary>
	/// Event message filter based on Decorator pattern.
	/// With this Filter, subscribers could decorate the messages defining them the ways to filter their incomming messages.
	/// </summary>
	/// <typeparam name="TMessageType"></typeparam>
	public class RawFilter<TMessageType> : AbstractFilter<TMessageType>
	{
		public RawFilter(IMessageFilter<TMessageType> decorator) : base(decorator) { }

		/// <summary>
		/// Leaves the message as it is and does not call the wrapped filter.
		/// </summary>
		public override void ApplyFilter(ref TMessageType message){ }
	}
}
