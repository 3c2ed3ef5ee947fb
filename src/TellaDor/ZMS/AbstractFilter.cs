namespace TellaDor.ZMS
{
	/// <summary>
	/// Event message filter based on Decorator pattern.
	/// With this Filter, subscribers could decorate the messages defining them the ways to filter their incomming messages.
	/// </summary>
	/// <typeparam name="TMessageType"></typeparam>
	public abstract class AbstractFilter<TMessageType> : IMessageFilter<TMessageType>
	{
		/// <summary>
		/// Stored for subclasses; this base never calls it, so chaining is up to each ApplyFilter
		/// override.
		/// </summary>
		protected IMessageFilter<TMessageType> decorator;
		public AbstractFilter(IMessageFilter<TMessageType> decorator)
		{
			this.decorator = decorator;
		}

		/// <summary>
		/// Passed by ref so a filter can replace the message, not only change it.
		/// </summary>
		public abstract void ApplyFilter(ref TMessageType message);
	}
}
