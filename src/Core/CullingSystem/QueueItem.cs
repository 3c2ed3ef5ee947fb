/*
 * Pairs an action with its owner. Equality compares owners only, so two items with the same owner
 * match whatever their actions.
 */
using System;

namespace Core.CullingSystem
{
	public class QueueItem
	{
		public object Owner { get; }
		public Action Action { get; }

		public QueueItem(object owner, Action action)
		{
			Owner = owner;
			Action = action;
		}

		public override bool Equals(object obj)
		{
			if(!(obj is QueueItem)) return false;

			return ((QueueItem)obj).Owner.Equals(Owner);
		}
	}
}
