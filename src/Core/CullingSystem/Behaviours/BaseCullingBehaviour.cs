/*
 * Base component for one object's culling reactions. A CullingSphere calls the OnSet wrappers when
 * visibility flips and one of the seven distance methods on each update, and subclasses override
 * only the hooks they need. The wrappers record IsVisible before running the hook, so the sphere
 * can skip repeated visibility calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Core.CullingSystem.Behaviours
{
	public class BaseCullingBehaviour : MonoBehaviour, ICullingBehaviour
	{
		public CullingSphere cullingSphere;
		public bool IsVisible { get; private set; }
		public bool IsSetted;
		protected CullingQueue Queue { get; private set; }

		public LodLevel maxVisibleDistance = LodLevel.Near;

		public void OnSetVisibleBehaviour()
		{
			IsVisible = true;
			SetVisibleBehaviour();
		}

		public void OnSetInvisibleBehaviour()
		{
			IsVisible = false;
			SetInvisibleBehaviour();
		}

		/// <summary>
		/// Stores the queue before the protected hook runs, so overrides can already read Queue.
		/// </summary>
		public void Initialize(CullingQueue queue)
		{
			Queue = queue;
			Initialize();
		}

		protected virtual void Initialize() { }
		public virtual void SetVisibleBehaviour() { }
		public virtual void SetInvisibleBehaviour() { }
		public virtual void SetVeryNearDistanceBehaviour() { }
		public virtual void SetNearDistanceBehaviour() { }
		public virtual void SetMidNearDistanceBehaviour() { }
		public virtual void SetMidDistanceBehaviour() { }
		public virtual void SetMidFarDistanceBehaviour() { }
		public virtual void SetFarDistanceBehaviour() { }
		public virtual void SetVeryFarDistanceBehaviour() { }

		public virtual void Destroy()
		{

		}
	}
}
