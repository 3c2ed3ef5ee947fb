namespace Core.CullingSystem
{
	/// <summary>
	/// Priority of a CullingQueue item: HIGH items are run first, then MEDIUM, then LOW.
	/// </summary>
	public enum Priority
	{
		HIGH,
		MEDIUM,
		LOW
	}
}
