using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;

namespace TellaDor.ZMS
{
	/// <summary>
	/// Hub that delivers published messages to their subscribers
	/// </summary>
	public class EventHUB : IEventHUB
	{
		/// <summary>
		/// Each message type maps to a List&lt;Subscription&lt;T&gt;&gt; of that exact T; Publish
		/// casts on that assumption.
		/// </summary>
		Dictionary<Type, IList> subscriber;
		private readonly object lockObj = new object();

		/// <summary>
		/// Initializes a new instance of the <see cref="EventHUB"/> class.
		/// </summary>
		public EventHUB()
		{
			subscriber = new Dictionary<Type, IList>();
		}

		/// <summary>
		/// Publish a new message
		/// </summary>
		/// <typeparam name="TMessageType">Message Type</typeparam>
		/// <param name="message">Message temp</param>
		public void Publish<TMessageType>(TMessageType message) 
		{
			// Keyed by the compile-time type argument, so a message published as a derived type
			// does not reach subscribers of its base type.
			var messageType = typeof(TMessageType);
			if (subscriber.ContainsKey(messageType))
			{
				IList eventKeys;
				lock (lockObj)
				{
					// Copying under the lock lets handlers subscribe or unsubscribe during
					// delivery without breaking the loop; changes apply from the next Publish.
					eventKeys = new List<Subscription<TMessageType>>(subscriber[messageType].Cast<Subscription<TMessageType>>());
				}

				foreach (var cItems in eventKeys)
				{
					// A delegate is built for each delivery; null means the target was collected,
					// and that handler is skipped while its subscription stays listed.
					var action = ((Subscription<TMessageType>)cItems).CreateAction();
					if (action != null)
						action(message);
				}
			}
		}

		/// <summary>
		/// Susbcribe to event
		/// </summary>
		/// <typeparam name="TMessageType"></typeparam>
		/// <param name="action"></param>
		/// <returns></returns>
		public Subscription<TMessageType> Subscribe<TMessageType>(System.Action<TMessageType> action)
		{
			var messageType = typeof(TMessageType);
			IList eventKeys;
			var subscription = new Subscription<TMessageType>(action, this);
			lock (lockObj)
			{
				if (!subscriber.TryGetValue(messageType, out eventKeys))
				{
					// The first subscriber of a type creates its list.
					eventKeys = new List<Subscription<TMessageType>>();
					eventKeys.Add(subscription);
					subscriber.Add(messageType, eventKeys);
				}
				else
				{
					eventKeys.Add(subscription);
				}
			}
			return subscription;
		}

		/// <summary>
		/// Unsubscribe from event
		/// </summary>
		/// <typeparam name="TMessageType">Message type</typeparam>
		/// <param name="subscription">Subscription to remove</param>
		public void UnSubscribe<TMessageType>(Subscription<TMessageType> subscription)
		{
			var messageType = typeof(TMessageType);
			if (subscriber.ContainsKey(messageType))
			{
				lock (lockObj)
				{
					subscriber[messageType].Remove(subscription);
				}
				subscription = null;
			}
		}
	}
}
