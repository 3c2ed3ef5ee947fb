namespace Core.CullingSystem
{
	/// <summary>
	/// Which points of a CullingVolume's trigger box are tested against the camera frustum and for occlusion:
	/// the center; plus the 4 side centers; plus the top and bottom centers; plus the 8 corners.
	/// </summary>
	public enum VolumePrecision
	{
		Center,
		CenterXZ,
		Full,
		Double
	}
}
