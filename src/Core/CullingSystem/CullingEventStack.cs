/*
 * Fixed-capacity LIFO of culling events whose slots are allocated once and then reused. Push
 * copies the camera and event into the next slot and silently drops input once full. Pop hands
 * back that slot object itself, which the next Push overwrites.
 */
using UnityEngine;

namespace Core.CullingSystem
{
	public class CullingEventStack
	{
		private CullingEvent[] events;
		private int currentIndex = 0;
		private int size = 50;

		public CullingEventStack(int size)
		{
			this.size = size;
			this.events = new CullingEvent[size];
			for(int i = 0; i < size; i++)
			{
				events[i] = new CullingEvent();
			}
		}

		public void Push(Camera camera, CullingGroupEvent @event)
		{
			if(currentIndex >= size)
			{
				return;
			}

			events[currentIndex].camera = camera;
			events[currentIndex].@event = @event;

			currentIndex++;
		}
		public void Push(CullingEvent @event)
		{
			Push(@event.camera, @event.@event);
		}

		public CullingEvent Pop()
		{
			// Only call this when Any() is true; popping an empty stack indexes -1 and throws.
			currentIndex--;
			return events[currentIndex];
		}

		public bool Any()
		{
			return currentIndex > 0;
		}

		public bool IsFull()
		{
			return currentIndex >= size;
		}
	}

	public class CullingEvent
	{
		public CullingGroupEvent @event;
		public Camera camera = new Camera();
	}
}
