/*
 * Integrates input times rate over dt into a clamped 0..1 value each step, and reports the raw
 * change per second as Delta.
 */
using System;
using UnityEngine;

[Serializable]
public class InputControl : NormalizedControl
{
	public float Delta
    {
        get;
        protected set;
    }
	public float start;
	public float rate;
	
	private float input;
	private float dt;
	
	private float lastValue;
	
	override public void Init () {
		NormalizedValue = start;
	}

	public void Update (float input, float dt) {

		this.input = input;
		this.dt = dt;

		lastValue = RawValue;

		Update ();

		Delta = (RawValue - lastValue) / dt;
	}

	protected override float CalculateNormalizedValue () {
		// For example, input 1, rate 0.1 and dt 0.5 add 0.05 to the previous NormalizedValue
		// before clamping.
		return Mathf.Clamp01 (NormalizedValue + input * rate * dt);
	}

	public void Reset () {

		base.Reset ();

		start = 0.0f;
		rate = 0.1f;
	}
}
