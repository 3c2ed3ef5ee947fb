using UnityEngine;

/// <summary>
/// Restricts the components of a Vector2 field to a minimum and maximum value; with minMax the vector is a range,
/// its x the lower end and its y the upper end, edited as a min-max slider.
/// </summary>
public class Vector2RangeAttribute : PropertyAttribute
{
	public readonly float minLimit;
	public readonly float maxLimit;
	public readonly bool minMax;

	public Vector2RangeAttribute(float minLimit, float maxLimit, bool minMax)
	{
		this.minLimit = minLimit;
		this.maxLimit = maxLimit;
		this.minMax = minMax;
	}
}
