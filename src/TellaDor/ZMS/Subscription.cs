using System;
using System.Reflection;

namespace TellaDor.ZMS
{
	/// <summary>
	/// Susbcription object to an Event. 
	/// This object has the function to call to execute
	/// Filters must be added at the constructor and it cannot be removed in any way.
	/// </summary>
	/// <typeparam name="TMessageType"></typeparam>
	public class Subscription<TMessageType> : ISubscription<TMessageType>, IMessageFilter<TMessageType>, IDisposable
	{
		
		// Store MethodInfo in order to CreateDelegate from scratch when we call Publish method.
		public readonly MethodInfo MethodInfo;
		private readonly EventHUB EventAggregator;
		// It stores the target of the subscription.
		public readonly WeakReference TargetObjet;
		// Static means the target is null.
		public readonly bool IsStatic;

		public readonly IMessageFilter<TMessageType> messageFilter;
		
		private bool isDisposed;
		/// <summary>
		/// Keeps only the method and a weak reference to the target, so subscribing does not keep
		/// the target alive.
		/// </summary>
		public Subscription(Action<TMessageType> action, EventHUB eventAggregator)
		{
			this.MethodInfo = action.Method;
			// A null target marks a static method, which lets CreateAction rebuild the delegate
			// without one.
			if (action.Target == null)
				this.IsStatic = true;

			this.TargetObjet = new WeakReference(action.Target);
			this.EventAggregator = eventAggregator;
		}

		/// <summary>
		/// Overloaded constructor. Initialize the filter object.
		/// </summary>
		/// <param name="action"></param>
		/// <param name="eventAggregator"></param>
		/// <param name="filter"></param>
		public Subscription(Action<TMessageType> action, EventHUB eventAggregator, IMessageFilter<TMessageType> filter)
			:this(action, eventAggregator)
		{
			this.messageFilter = filter;
		}

		~Subscription()
		{
			if (!isDisposed)
				Dispose();
		}

		/// <summary>
		/// Dispose the subsription from the EventHUB.
		/// </summary>
		public void Dispose()
		{
			// Removes this entry from the hub; a second call only repeats a Remove that finds
			// nothing.
			EventAggregator.UnSubscribe(this);
			isDisposed = true;
		}

		/// <summary>
		/// We store the methodInfo and target/null types.
		/// </summary>
		/// <returns></returns>
		public Action<TMessageType> CreateAction()
		{
			// A collected target yields null, and Publish skips it; otherwise the delegate is
			// rebuilt from MethodInfo on each call.
			if (TargetObjet.Target != null && TargetObjet.IsAlive)
			{
				return (Action<TMessageType>)Delegate.CreateDelegate(typeof(Action<TMessageType>), TargetObjet.Target, MethodInfo);
			}
			else if (IsStatic)
			{
				// Static methods are bound without a target.
				return (Action<TMessageType>)Delegate.CreateDelegate(typeof(Action<TMessageType>), MethodInfo);
			}
			return null;
		}

        /// <summary>
        /// <see cref="AbstractFilter{TMessageType}"/>
        /// </summary>
        /// <param name="message">
        /// <see cref="AbstractFilter{TMessageType}"/>
        /// </param>
        public void ApplyFilter(ref TMessageType message)
		{
		}
	}
}
