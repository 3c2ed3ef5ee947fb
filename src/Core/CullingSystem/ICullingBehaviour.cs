namespace Core.CullingSystem
{
	/// <summary>
	/// What a culling sphere or volume does to its objects when it becomes visible or invisible.
	/// </summary>
	public interface ICullingBehaviour
	{
		bool IsVisible { get; }

		void Initialize(CullingQueue queue);

		void OnSetVisibleBehaviour();

		void OnSetInvisibleBehaviour();

		void SetInvisibleBehaviour();
	}
}
