namespace Core.CullingSystem
{
	/// <summary>
	/// A culling element that can be hidden when something stands between it and the camera
	/// (linecast occlusion) or when it is farther than its occludable distance.
	/// </summary>
	public interface IOccludable
	{
		bool Occludable { get; set; }

		/// <summary>
		/// The distance from the camera beyond which the element may be hidden.
		/// </summary>
		float OccludableDistance { get; set; }
	}
}
