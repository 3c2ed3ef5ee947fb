/*
 * Extension helpers for lists, queues, vectors and floats used by the culling system.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core.CullingSystem
{

	public static class Utilities
	{

		public static void RemoveAllNulls<T>(this List<T> list)
		{
			list.RemoveAll(t => t == null);
		}

		public static void RemoveItem<T>(this Queue<T> queue, T item)
		{
			if(!queue.Contains(item))
				return;

			// Cycles through the original count once, re-enqueueing the other elements in order
			// and dropping every element equal to item, not just the first.
			for(int i = queue.Count, j = 0; j < i; j++)
			{
				var dequeue = queue.Dequeue();

				if(!dequeue.Equals(item))
					queue.Enqueue(dequeue);
			}
		}

		public static Vector3 DirectionTo(this Vector3 origin, Vector3 to)
		{
			return (Vector3.Normalize(to - origin));
		}

		public static bool InsideRange(this float value, float min, float max)
		{
			return (value >= min && value <= max);
		}

		public static bool IsPositive(this float value)
		{
			return value > 0;
		}

		public static bool PointIsInFrustum(this Vector3 point, Camera camera)
		{
			// Expects viewport coordinates such as Camera.WorldToViewportPoint returns. The edges
			// count as inside, and z must be positive, meaning in front of the camera.
			return point.x.InsideRange(0f, 1f) && point.y.InsideRange(0f, 1f) && point.z.IsPositive();
		}
	}
}
