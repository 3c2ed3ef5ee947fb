using UnityEngine;
public class Vector3RangeAttribute : PropertyAttribute {

	public readonly float minLimit;
	public readonly float maxLimit;

	public readonly float xLimit;
	public readonly float yLimit;
	public readonly float zLimit;

	/// <summary>
	/// Tells which constructor was used. The fields set only by the other constructor stay 0.
	/// </summary>
	public readonly bool hasIndividualRanges;

	/// <summary>
	/// Attribute used to make a Vector3 variable in a script be restricted to a specific minimum and maximum values.
	/// </summary>
	/// <param name="minLimit">The minimum value.</param>
	/// <param name="maxLimit">The maximum value.</param>
	public Vector3RangeAttribute (float minLimit, float maxLimit) {
		this.minLimit = minLimit;
		this.maxLimit = maxLimit;
		hasIndividualRanges = false;
	}

	/// <summary>
	/// Gives one limit per axis with no separate minimum, and leaves minLimit and maxLimit at 0.
	/// </summary>
	public Vector3RangeAttribute (float xLimit, float yLimit, float zLimit) {
		this.xLimit = xLimit;
		this.yLimit = yLimit;
		this.zLimit = zLimit;
		hasIndividualRanges = true;
	}
}
