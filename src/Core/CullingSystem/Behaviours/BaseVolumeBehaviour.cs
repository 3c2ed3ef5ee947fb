using UnityEngine;

namespace Core.CullingSystem.Behaviours
{
	/// <summary>
	/// What a CullingVolume does to its objects: when the volume becomes visible or invisible for the cameras,
	/// and when the user goes inside it or leaves it.
	/// </summary>
	public class BaseVolumeBehaviour : MonoBehaviour, ICullingBehaviour
	{
		public bool IsVisible { get; private set; }
		public bool IsInsideVolume { get; private set; }
		protected CullingQueue Queue { get; private set; }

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

		public void OnSetInsideBehaviour()
		{
			IsInsideVolume = true;
			SetInsideBehaviour();
		}

		public void OnSetOutsideBehaviour()
		{
			IsInsideVolume = false;
			SetOutsideBehaviour();
		}

		public void Initialize(CullingQueue queue)
		{
			Queue = queue;
			Initialize();
		}

		protected virtual void Initialize() { }
		public virtual void SetVisibleBehaviour() { }
		public virtual void SetInvisibleBehaviour() { }
		public virtual void SetInsideBehaviour() { }
		public virtual void SetOutsideBehaviour() { }
	}
}
