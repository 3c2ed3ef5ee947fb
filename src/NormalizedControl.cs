/*
 * Base for controls whose subclass computes a normalized value. Protected Update calls
 * CalculateNormalizedValue, stores the result, and derives RawValue between min and max.
 */
using UnityEngine;

public abstract class NormalizedControl {
	public float min;
	public float max;
	
	public float NormalizedValue { get; protected set; }
	public float RawValue { get; protected set; }
	
	virtual public void Init(){}

	protected void Update () {
		float newNormalizedValue = CalculateNormalizedValue ();
		SetNormalizedValue (newNormalizedValue);
	}

	protected abstract float CalculateNormalizedValue ();

	private void SetNormalizedValue (float newNormalizedValue) {
		NormalizedValue = newNormalizedValue;
		RawValue = CalculateRawValue ();
	}

	private float CalculateRawValue () {
		// Mathf.Lerp clamps its factor to 0..1. For example, min 10, max 20 and a normalized value
		// of 0.25 give 12.5.
		return Mathf.Lerp (min, max, NormalizedValue);
	}
	
	public void Reset ( ) {
		min = 0.0f;
		max = 1.0f;
		NormalizedValue = 0.0f;
		RawValue = 0.0f;
	}

	/// <summary>
	/// Unlike Reset, this keeps min and max.
	/// </summary>
	public void ResetValues ( ) {
		NormalizedValue = 0.0f;
		RawValue = 0.0f;
	}

}
