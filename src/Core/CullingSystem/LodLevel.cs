namespace Core.CullingSystem
{
	/// <summary>
	/// The distance band of a culling sphere for a camera: the index of the CullingGroup distance band
	/// (0 the nearest of the 7 LOD distances), Invalid beyond the last one or when not seen.
	/// </summary>
	public enum LodLevel
	{
		VeryNear = 0,
		Near = 1,
		MidNear = 2,
		Mid = 3,
		MidFar = 4,
		Far = 5,
		VeryFar = 6,
		Invalid = 7
	}
}
